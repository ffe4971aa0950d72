/*
 * Tracks one player's thirst from 0 to 100. Each OnUpdate call drains it at a rate set by movement
 * and exhaustion, and at zero it periodically deals thirst damage. IncreaseWater and SetWaterLevel
 * restore it and restart the drain timer.
 */
using UnityEngine;

public class WaterLevels
{
    private int waterLevel = 100;
    private float tick;
    private float tickHurt;

    private float exhaustion = 1;

    public void OnUpdate(EntityPlayer par1)
    {
        if (waterLevel>0)
        {
            //start counting down
            float wait = 12f;
            //Add the checks for walking and sprinting
            tick += 0.05f;
            // The sprint check comes second, so sprinting wins when both are true.
            if (par1.IsWalking())
            {
                wait = 10f;
            }
            if (par1.IsSprinting())
            {
                wait = 8f;
            }

            // Each call adds 0.05, so one point drains in 240 calls when idle, 200 when walking
            // and 160 when sprinting. One AddExhaustion call cuts the idle count to 12 * 0.6 =
            // 7.2, which is 144 calls.
            if (tick >= wait * exhaustion)
            {
                this.waterLevel -= 1;
                this.tick = 0;
                exhaustion = 1;
            }
        }

        if (waterLevel<=0)
        {
            //do stavation effect
            tickHurt += 0.25f;
            // At zero water, 2 damage lands every 12 calls.
            if (tickHurt>=3)
            {
                par1.AttackEntityFrom(DamageSource.thirst, 2);
                tickHurt = 0;
            }
        }else
        {
            //reset it
            tickHurt = 0;
        }


        if (waterLevel<0)
        {
            waterLevel = 0;
        }
    }

    public int GetWaterLevel()
    {
        return waterLevel;
    }

    public bool IncreaseWater(int par1)
    {
        if (waterLevel<100)
        {
            // Any increase is clamped to 100. A full meter refuses the increase and returns false.
            waterLevel += par1;
            if (waterLevel>100)
            {
                waterLevel = 100;
            }
            this.tick = 0;
            return true;
        }
        return false;
    }

    public void SetWaterLevel(int par1)
    {
        waterLevel = par1;
        tick = 0;
    }

    public void AddExhaustion()
    {
        exhaustion -= 0.4f;
    }
}
