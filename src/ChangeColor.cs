/*
 * Stores the mesh's starting material color at start, then lets callers switch it to red and back.
 */
using UnityEngine;

public class ChangeColor : MonoBehaviour
{
    Color colorInit;

    void Start()
    {
        colorInit = GetComponent<MeshRenderer>().material.color;
    }

    public void MakeRed()
    {
        GetComponent<MeshRenderer>().material.color = Color.red;
    }

    public void MakeInitialColor()
    {
        GetComponent<MeshRenderer>().material.color = colorInit;
    }
}
