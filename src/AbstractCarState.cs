/*
 * Base behaviour for car states held by a CarStateMachine: each transition sets the machine's
 * currentState to one of its named states and immediately calls EnterState on it, so the new state
 * sets itself up within the same call. Subclasses override UpdateState, EnterState and OnEvent,
 * and use the protected helpers to measure the free gap ahead along the lane and to move the car
 * forward.
 */
using UnityEngine;

public class AbstractCarState : ICarState {
    protected CarStateMachine state;
    /// <summary>
    /// Length of the ray, and also the value returned when nothing is hit.
    /// </summary>
    float maxDistance = 25.0f;
    public AbstractCarState(CarStateMachine stateMachine)
    {
        this.state = stateMachine;
    }

    public virtual void ToBreakState()
    {
        state.currentState = state.breakState;
        state.currentState.EnterState();
    }

    public virtual void ToSpeedUpState()
    {
        state.currentState = state.speedUpState;
        state.currentState.EnterState();
    }

    public virtual void ToStartMovementState()
    {
        state.currentState = state.startMovementState;
        state.currentState.EnterState();
    }

    public virtual void ToStopState()
    {
        state.currentState = state.stopState;
        state.currentState.EnterState();
    }

    public virtual void UpdateState()
    {
    }

    public virtual void EnterState()
    {
    }
    public virtual  void OnEvent(Events eventName)
    {

    }

    public void OnCollision() {
        state.currentState = state.collisionState;
        state.currentState.EnterState();
    }

    public string GetName()
    {
        return this.ToString();
    }

    //Measure distance down the lane to specific layer objects.
    protected float DistanceToObject(LayerMask layer, out bool isPlayer) {
        RaycastHit hit;
        // Casts along world right, or left for wrong-way cars; with no hit, isPlayer is false and
        // maxDistance is returned.
        bool success = Physics.Raycast(state.Position,
            (!(state.isWrongWayCar)) ? Vector3.right : Vector3.left,
            out hit,
            maxDistance,
            layer);

        if (success) {
            isPlayer = hit.collider.CompareTag("Player");
            return hit.distance;
        }
        isPlayer = false;
        return maxDistance;
    }
    protected float GetDistance() {
        bool isPlayer;

        //try to find and object on Player or Blocker layer in front of car
        float distance = DistanceToObject(768, out isPlayer);
        if (isPlayer == true) {
            //try to find and object on Blocker layer in front of car
            float BlockerDistance = DistanceToObject(512, out isPlayer);
            // When the player is hit first, the gap is measured again against the blocker mask
            // alone, then reduced by player size and safety margin and clamped to 0..25; e.g.
            // blocker at 20, size 4, margin 2 gives 14.
            return Mathf.Clamp(BlockerDistance - CarStateMachine.playerCarSize - state.safeDistanceMargin, 0, maxDistance);
        }
        return distance;
    }

    //Move forward by acceleration. Clamp speed between sero and max
    protected void MoveForward(float acceleration)
    {
        float deltaTime = Time.deltaTime;
        // Speed never goes below zero, so strong braking stops the car instead of reversing it: 10
        // + (-30 × 0.5) clamps to 0.
        state.curSpeed = Mathf.Clamp(state.curSpeed + acceleration * deltaTime, 0, state.maxSpeed);
        state.transform.Translate(Vector3.right * deltaTime * state.curSpeed);
    }
}
