/*
 * Applies a pickup's effect, then plays its sound and destroys the item; MainCharacter calls
 * goPick on a punch press and drops the item from its detector list because goPick returns true.
 * Health items heal TargetCar.instance instead of the player whenever one exists, and combo items
 * raise power through setPower.
 */
using UnityEngine;

public class PickableItem : MonoBehaviour
{
    public enum ItemType
    {
        lifeHalf,
        lifeFull,
        comboHalf,
        comboFull,
    }
    public ItemType type;
    public AudioClip sound;

    public bool goPick(MainCharacter player)
    {
        if (type == ItemType.lifeHalf)
        {
            if (TargetCar.instance)
            {
                TargetCar.instance.setHP(TargetCar.instance.getHP() + TargetCar.instance.hpMax / 2);
            }
            else
            {
                // A player already at full health gets an extra life instead; otherwise setHP
                // clamps the sum, so a half item at 70 of 100 gives 100, not 120.
                if (player.getHP() == player.hpMax)
                {
                    PlayerData.life++;
                }
                else
                {
                    player.setHP(player.getHP() + player.hpMax / 2);
                }
            }
        }
        else if (type == ItemType.lifeFull)
        {
            if (TargetCar.instance)
            {
                TargetCar.instance.setHP(TargetCar.instance.hpMax);
            }
            else
            {
                if (player.getHP() == player.hpMax)
                {
                    PlayerData.life++;
                }
                else
                {
                    player.setHP(player.hpMax);
                }
            }
        }
        else if (type == ItemType.comboHalf)
        {
            player.setPower(player.getPower() + player.powerMax / 2);
        }
        else if (type == ItemType.comboFull)
        {
            player.setPower(player.powerMax);
        }

        if (sound)
        {
            AudioSource.PlayClipAtPoint(sound, transform.position);
        }

        Destroy(gameObject);
        return true;
    }
}
