using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public int speed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        float moveHorizontal = Input.GetAxis("Horizontal");
        float moveVertical = Input.GetAxis("Vertical");

        Vector3 position = transform.position;

        // Scaling by deltaTime makes speed a rate per second; GetAxis is in -1..1, so speed 5
        // moves at most 5 units per second.
        position.x += moveHorizontal * speed * Time.deltaTime;
        position.z += moveVertical * speed * Time.deltaTime;

        transform.position = position;
    }
}
