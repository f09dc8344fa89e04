/*
 * Gives each spawned item a random yaw, pitched -90 degrees, and a random texture from myTextures.
 */
using UnityEngine;

public class ItemStart : MonoBehaviour
{
    public Texture[] myTextures;

    void Start()
    {

        transform.rotation = Quaternion.Euler(-90, Random.Range(0, 360), 0);
        GetComponent<Renderer>().material.mainTexture = myTextures[Random.Range(0, myTextures.Length)];


    }
}
