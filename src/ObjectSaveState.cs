/*
 * Records, by reflection, the values of an object's fields and read-write properties and later
 * assigns them back. Capture is keyed by member name and never overwrites an existing entry, so
 * repeated captures keep the oldest values. Restoring sets fields first and then properties,
 * logging and skipping any member whose assignment throws. A Rigidbody whose saved state is
 * kinematic is a special case that keeps its velocities as they are.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

public class ObjectSaveState
{
    public class Field
    {
        public FieldInfo FieldInfo;
        public object DefaultValue;

        public Field(FieldInfo fieldInfo, object defaultValue)
        {
            FieldInfo = fieldInfo;
            DefaultValue = defaultValue;
        }
    }

    public class Property
    {
        public PropertyInfo PropertyInfo;
        public object DefaultValue;

        public Property(PropertyInfo propertyInfo, object defaultValue)
        {
            PropertyInfo = propertyInfo;
            DefaultValue = defaultValue;
        }
    }

    private Dictionary<string, Field> _fields = new Dictionary<string, Field>();
    private Dictionary<string, Property> _properties = new Dictionary<string, Property>();


    public void ResetData(object obj)
    {
        foreach(var pair in _fields)
        {
            try
            {
                // Each field is set on its own, so one failure is logged and the rest still
                // restore.
                pair.Value.FieldInfo.SetValue(obj, pair.Value.DefaultValue);
            }
            catch(Exception e)
            {
                Logger.Log("Exception caught : " + e);
            }
        }

        bool isKinematic = false;

        // Exact type match only; a subclass of Rigidbody does not take this path.
        if ( obj.GetType() == typeof(Rigidbody) )
        {
            foreach(var pair in _properties)
            {
                string setFunctionName = pair.Value.PropertyInfo.GetSetMethod().Name;
                if ( setFunctionName == "set_isKinematic" )
                {
                    // Taken from the saved value, not the live one, because the loop below puts
                    // the saved value back.
                    isKinematic = Convert.ToBoolean(pair.Value.DefaultValue);
                    break;
                }
            }
        }

        foreach(var pair in _properties)
        {
            try
            {
                string setFunctionName = pair.Value.PropertyInfo.GetSetMethod().Name;

                // When the saved isKinematic is true, velocity and angularVelocity are not
                // restored; every other property still is.
                if (isKinematic && ( setFunctionName == "set_velocity" || setFunctionName == "set_angularVelocity" ) )
                {
                    continue;
                }

                pair.Value.PropertyInfo.GetSetMethod().Invoke(obj, new object[] { pair.Value.DefaultValue});
            }
            catch(Exception e)
            {
                Logger.Log("Exception caught : " + e);
            }
        }
    }

    public void AddProperties(object obj, bool publicFields, bool privateFields)
    {
        bool isAnimator = obj.GetType() == typeof(Animator);

        foreach(PropertyInfo prop in obj.GetType().GetProperties(GetFlags(publicFields, privateFields)))
        {
            // Only properties with both a getter and a setter are captured, because restoring
            // needs the setter.
            if(prop.GetGetMethod() != null && prop.GetSetMethod() != null)
            {
                // Animator's playbackTime is never captured, so it is never restored.
                if (isAnimator && prop.Name == "playbackTime")
                {
                    continue;
                }

                if(!_properties.ContainsKey(prop.Name))
                {
                    // Reads the current value through the getter; this is the value ResetData
                    // later writes back.
                    _properties.Add(prop.Name, new Property(prop, prop.GetGetMethod().Invoke(obj, null)));
                }
            }
        }
    }
    
    public void AddFields(object obj, bool publicFields, bool privateFields)
    {
        foreach(FieldInfo field in obj.GetType().GetFields(GetFlags(publicFields, privateFields)))
        {
            if(!_fields.ContainsKey(field.Name))
            {
                _fields.Add(field.Name, new Field(field, field.GetValue(obj)));
            }
        }
    }

    public void AddListOfFields(object obj, IEnumerable<string> fields)
    {
        Type type = obj.GetType();

        foreach(var fieldName in fields)
        {
            // GetField without binding flags finds only public members, so private names in the
            // list are ignored.
            FieldInfo fieldInfo = type.GetField(fieldName);

            if(fieldInfo != null)
            {
                if(!_fields.ContainsKey(fieldInfo.Name))
                {
                    _fields.Add(fieldInfo.Name, new Field(fieldInfo, fieldInfo.GetValue(obj)));
                }
            }
        }        
    }

    private BindingFlags GetFlags(bool publicFields, bool privateFields)
    {
        // With both flags false only Instance remains, and GetFields and GetProperties then return
        // nothing.
        BindingFlags flags = BindingFlags.Default;

        // we need this kind of flags
        // to get instance values for comparison
        flags |= BindingFlags.Instance;

        if(publicFields)
        {
            flags |= BindingFlags.Public;
        }

        if(privateFields)
        {
            flags |= BindingFlags.NonPublic;
        }

        return flags;
    }
}
