/*
 * Asset handed to LayoutsManager and LengthRingsManager at start-up (course layouts and the rings
 * placed along a course's length). No code reads any of its values yet, so it carries none.
 */
using UnityEngine;

public class LayoutRingsDataContainer : ScriptableObject
{
}
