/*
 * An engine effect that shows acceleration by switching the particle start speed between goTrail
 * and stopTrail. Only which call is made matters, not the speeds passed in.
 */
using UnityEngine;

public class RocketEngine : MonoBehaviour, ISpecialEngine {
    
    public ParticleSystem rocketParticles;
    public float goTrail = 5.0f;
    public float stopTrail = 1.0f;

    public void Init (float topSpeed, float accel, float deccel) {
        rocketParticles.startSpeed = stopTrail;
    }

    public void Accelerate (float curSpeed) {
        rocketParticles.startSpeed = goTrail;
    }

    public void Deccelerate (float curSpeed) {
        rocketParticles.startSpeed = stopTrail;
    }
}
