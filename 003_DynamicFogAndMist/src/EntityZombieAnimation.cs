/*
 * Plays a random gravel footstep sound from animation events, only on the server-side zombie.
 */
using UnityEngine;

public class EntityZombieAnimation : MonoBehaviour {

    public void AnimationFootstep(){
        if (!this.GetComponentInParent<EntityZombie>().isServer) { return; }

        int i = UnityEngine.Random.Range(1, 5);

        AudioManager.GetAudioManager().PlaySound("Footsteps/footstep_walk_gravel"+i, transform.position, 0.8f, 1.5f);
    }
}
