using UnityEngine;

/// <summary>
/// A car the player defends; life items heal it instead of the player while it is in the scene.
/// </summary>
public class TargetCar : MonoBehaviour
{
    public static TargetCar instance;

    public float hpMax = 100;
    private float hp;

    void Awake()
    {
        instance = this;
        hp = hpMax;
    }

    public float getHP()
    {
        return hp;
    }

    public void setHP(float num)
    {
        hp = num;
        if (hp > hpMax)
        {
            hp = hpMax;
        }
    }
}
