using UnityEngine;

/// <summary>
/// Hunger meter from 0 to 100, drained by ticks that build up on each OnUpdate call and hurting the
/// player once it reaches zero.
/// </summary>
public class FoodLevels
{
    private int foodLevel = 100;
    private float tick;
    private float tickHurt;

    private float exhaustion = 1;

    public void OnUpdate(EntityPlayer par1)
    {
        if (foodLevel>0)
        {
            //start counting down
            float wait = 16f;
            //Add the checks for walking and sprinting
            tick += 0.05f;
            if (par1.IsWalking())
            {
                wait = 12f;
            }
            if (par1.IsSprinting())
            {
                wait = 9f;
            }

            // Each call adds 0.05, so idle drain takes 320 calls per point, walking 240 and
            // sprinting 180. After one AddExhaustion call, idle drops to 16*0.6 = 9.6, which is
            // 192 calls.
            if (tick>=wait*exhaustion)
            {
                this.foodLevel -= 1;
                this.tick = 0;
                // Exhaustion only affects the point currently in progress. Enough calls can push
                // it to zero or below, and then the next update drains a point.
                exhaustion = 1;
            }
        }

        if (foodLevel<=0)
        {
            //do stavation effect
            tickHurt += 0.25f;
            // Starvation deals 2 damage every 20 calls, since tickHurt gains 0.25 per call and the
            // threshold is 5.
            if (tickHurt>=5)
            {
                par1.AttackEntityFrom(DamageSource.starve, 2);
                tickHurt = 0;
            }
        }else
        {
            //reset it
            tickHurt = 0;
        }


        // This clamps any negative value coming from SetFoodLevel. The drain itself stops at zero.
        if (foodLevel<0)
        {
            foodLevel = 0;
        }
    }

    public int GetFoodLevel()
    {
        return foodLevel;
    }

    /// <summary>
    /// This returns false and changes nothing when the meter is already full. Otherwise the meter
    /// is capped at 100 and the drain timer restarts.
    /// </summary>
    public bool IncreaseHunger(int par1)
    {
        if (foodLevel<100)
        {
            foodLevel += par1;
            if (foodLevel>100)
            {
                foodLevel = 100;
            }
            this.tick = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// No clamping is done here, so values above 100 stay above 100 until they drain.
    /// </summary>
    public void SetFoodLevel(int par1)
    {
        foodLevel = par1;
        tick = 0;
    }

    public void AddExhaustion()
    {
        exhaustion -= 0.4f;
    }
}
