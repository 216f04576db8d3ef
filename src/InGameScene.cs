using UnityEngine;

/// <summary>
/// Scene script of the InGame scene, on the object tagged Scene. The Stage finds it there.
/// </summary>
public class InGameScene : MonoBehaviour
{
}
