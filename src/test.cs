using UnityEngine;

public class test : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void toto()
    {
        // Writes a fixed message to the Unity console; nothing else happens here.
        Debug.Log("toto");
    }
}
