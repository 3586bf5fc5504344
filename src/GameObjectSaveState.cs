/*
 * Snapshots the member values of every component on a game object and writes them back later,
 * keeping one ObjectSaveState per component type name. The Add methods record values as they stand
 * at call time, and the first value per member name wins. ResetData restores them to whichever
 * component GetComponent returns for each recorded name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameObjectSaveState
{
    private Dictionary<string, ObjectSaveState> _components = new Dictionary<string, ObjectSaveState>();

    public void ResetData(GameObject gameObject)
    {
        foreach(var state in _components)
        {
            // Looks up by type-name string; a component with no recorded entry is left alone, and
            // a recorded name with no matching component is skipped.
            Component component = gameObject.GetComponent(state.Key);

            if(component != null)
            {
                state.Value.ResetData(component);
            }
        }
    }

    // -- Actions
    public void AddEverything(GameObject gameObject, bool publicFields, bool privateFields)
    {
        AddFields(gameObject, publicFields, privateFields);
        AddProperties(gameObject, publicFields, privateFields);
    }

    public void AddProperties(GameObject gameObject, bool publicFields, bool privateFields)
    {
        // get all components
        Component[] components = gameObject.GetComponents<Component>();
        
        // get all the properties from those components
        foreach(Component item in components)
        {
            GetState(item.GetType().Name).AddProperties(item, publicFields, privateFields);
        }
    }

    public void AddFields(GameObject gameObject, bool publicFields, bool privateFields)
    {
        // get all components
        Component[] components = gameObject.GetComponents<Component>();
        
        // get all the fields from those components
        foreach(Component item in components)
        {
            GetState(item.GetType().Name).AddFields(item, publicFields, privateFields);
        }
    }

    public void AddListOfFields(GameObject gameObject, IEnumerable<string> fields)
    {
        Component[] components = gameObject.GetComponents<Component>();
        
        // get the listed fields from those components
        foreach(Component item in components)
        {
            GetState(item.GetType().Name).AddListOfFields(item, fields);
        }
    }

    // -- Util
    private ObjectSaveState GetState(string componentName)
    {
        // Creates the entry on first use, so two components of the same type share one entry and
        // the first one's values are kept.
        if(_components.ContainsKey(componentName))
        {
            return _components[componentName];
        }

        ObjectSaveState state = new ObjectSaveState();
        _components[componentName] = state;

        return state;
    }
}
