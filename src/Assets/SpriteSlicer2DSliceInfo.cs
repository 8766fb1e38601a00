using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slice information data.
/// </summary>
public class SpriteSlicer2DSliceInfo
{
    #region Variables
    //--------------------------------------
    // Data
    //--------------------------------------

    /// <summary>
    /// The sliced child objects.
    /// </summary>
    private List<GameObject> m_ChildObjects = new List<GameObject>();
    #endregion

    #region Properties
    //--------------------------------------
    // Properties
    //--------------------------------------

    /// <summary>
    /// The sliced object.
    /// </summary>
    public GameObject SlicedObject { get; set; }

    /// <summary>
    /// The slice enter point in the world space.
    /// </summary>
    public Vector2 SliceEnterWorldPosition { get; set; }

    /// <summary>
    /// The slice exit point in the world space.
    /// </summary>
    public Vector2 SliceExitWorldPosition { get; set; }

    /// <summary>
    /// The sliced child objects.
    /// </summary>
    public List<GameObject> ChildObjects
    {
        // Starts as an empty list, so results can be iterated before any child is added.
        get { return m_ChildObjects; }
        // Replaces the list instance; holders of the old list no longer see changes.
        set { m_ChildObjects = value; }
    }
    #endregion
}
