using UnityEngine;

namespace VALRABEX.Utils
{
    /// <summary>
    /// Runs RunMethod at the point in the object's life that runOn chooses; Update keeps it current
    /// every frame.
    /// </summary>
    public class RunOnState : MonoBehaviour
    {
        public enum State
        {
            Awake, OnEnable, Start, Update
        }

        public State runOn = State.Update;

        public void Awake()
        {
            if (runOn == State.Awake)
                RunMethod();
        }

        void OnEnable()
        {
            if (runOn == State.OnEnable)
                RunMethod();
        }

        void Start()
        {
            if (runOn == State.Start)
                RunMethod();
        }

        void Update()
        {
            if (runOn == State.Update)
                RunMethod();
        }

        public virtual void RunMethod()
        {
        }
    }
}
