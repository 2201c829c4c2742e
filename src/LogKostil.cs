/*
 * Caches the CarEvacuation component on Start and holds an assignable array of log rigidbodies.
 */
using UnityEngine;

public class LogKostil : MonoBehaviour
{
        CarEvacuation ce;
        public Rigidbody[] logs;
    void Start()
    {
        ce = GetComponent<CarEvacuation>();

    }


    void FixedUpdate() {
        
    }

}
