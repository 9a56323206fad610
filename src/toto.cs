using UnityEngine;

public class toto : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            // On a left click, the first collider under the cursor is logged and disabled, so
            // later clicks pass through it. Camera.main must exist.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.collider != null)
                {
                    Debug.Log(hit.collider.name);
                    hit.collider.enabled = false;
                }
            }
        }
    }
}
