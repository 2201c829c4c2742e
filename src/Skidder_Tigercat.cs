/*
 * Drives a machine's animated parts by forwarding each frame to three lists: moving parts read
 * input and rotate, pistons re-aim and stretch, and look-at parts re-orient. Start runs one
 * moving-part update and aims the pistons once before the first frame. All three lists must be
 * non-null; an empty moving-part list is logged as an error but does not stop anything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Skidder_Tigercat : MonoBehaviour {

    public List<MovingPart> parts;
    public List<Piston> pistons;
    public List<PartAlwaysLookOneDirection> oneDirectionParts;
    void Start()
    {
        if (parts.Count == 0)
        {
            Debug.LogError("You fogot set up Moving parts!!");
        }

        foreach(MovingPart mover in parts)
        {
            Debug.Log(mover + " updated!");
            mover.UpdatePart();
        }

        if (pistons.Count != 0)
        {
            foreach(Piston piston in pistons)
            {
                piston.Init();
            }
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Calls this class's own Input method, not UnityEngine.Input.
        Input();
    }

    void Input()
    {
        foreach (MovingPart mover in parts)
        {
            mover.UpdatePart();
        }

        // Within a frame, moving parts are updated first, then pistons, then look-at parts.
        if (pistons.Count != 0)
        {
            foreach (Piston piston in pistons)
            {
                piston.UpdatePiston();
            }
        }

        if (oneDirectionParts.Count != 0)
        {
            foreach (PartAlwaysLookOneDirection part in oneDirectionParts)
            {
                part.Update();
            }
        }
    }
}
