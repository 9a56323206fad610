using UnityEngine;

public class Rotate : MonoBehaviour
{
    private Vector3 angle;

    // Start is called before the first frame update
    void Start()
    {
        // Starts from the current orientation; y then grows by 100 degrees per second.
        angle = transform.eulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        angle.y += Time.deltaTime * 100;//valeur de la rotation arbitraire, à modifier selon
        this.transform.eulerAngles = angle;
    }
}
