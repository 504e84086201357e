using UnityEngine;

/// <summary>
/// One part of a world prefab. It lists its children instead of holding them, so that
/// LoadingManager can build them under it a block at a time.
/// </summary>
public class ParentManager : MonoBehaviour
{
    /// <summary>
    /// Where one child stands, relative to this parent
    /// </summary>
    [System.Serializable]
    public class ChildInfo
    {
        public Transform prefab;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
    }

    public ChildInfo[] childsInfo;
}
