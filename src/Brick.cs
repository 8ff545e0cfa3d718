/*
 * Lets a brick pass through the player for a while: DisableBrick moves it to the PlayerNoCollide
 * layer and enables the Update countdown, and when disableTime runs out the brick stops updating
 * and freezes as kinematic.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Brick : MonoBehaviour
{
    public float disableTime = 5;

    public void DisableBrick()
    {
        this.enabled = true;
        this.gameObject.layer = LayerMask.NameToLayer("PlayerNoCollide");
    }

    private void Update()
    {
        if (disableTime > 0)
        {
            disableTime -= Time.deltaTime;
        }
        else
        {
            this.enabled = false;
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }

}
