/*
 * Every half second, checks whether the particle system or its child systems still have live
 * particles, and once none remain deactivates or destroys the GameObject.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive ()
    {
        while(true) {                    
            yield return new WaitForSeconds(0.5f);
            if( !GetComponent<ParticleSystem>().IsAlive(true) ) {
                if(OnlyDeactivate) {    
                    gameObject.SetActive(false);     
                } else
                    Destroy(gameObject);
                // Stops polling; OnEnable starts a fresh check if the object is enabled again.
                break;
            }
        }
    }
}
