/*
 * Returns the object to its starting position each time it is enabled.
 */
using UnityEngine;

public class Guyuan : MonoBehaviour
{
    Vector3 pos;
    private void Awake()
    {
        pos = this.transform.position;
    }
    private void OnEnable()
    {
        this.transform.position = pos;
    }
}
