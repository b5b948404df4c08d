using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One attack: create switches the limb's trigger on for the attack's duration, and whatever enters
/// it, other than the sender, is sent OnAttacked with this data. A receiver that takes the hit calls
/// OnAttackSuccess, which shows the hit and tells the sender through OnAttacking. A target is hit once
/// per attack; a single attack ends at its first hit, and an attack that ends with no hit plays
/// soundForMissing. The trigger goes off when the attack ends.
/// </summary>
public class AttackData : MonoBehaviour
{
    public GameObject sender;
    public int teamID;
    public float damage;
    public bool isSingleAttack;
    public bool isCombo;
    public AudioClip sound;
    public AudioClip soundForMissing;
    public GameObject effect;
    public GameObject effect2;

    private float timer;
    private bool isHit;
    private bool isEnded;
    private List<GameObject> targets = new List<GameObject>();

    public static AttackData create(GameObject limbTrigger, GameObject sender, int teamID, float damage, bool isSingleAttack, float duration)
    {
        limbTrigger.active = true;
        AttackData data = limbTrigger.AddComponent<AttackData>();
        data.sender = sender;
        data.teamID = teamID;
        data.damage = damage;
        data.isSingleAttack = isSingleAttack;
        data.timer = duration;
        return data;
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            end();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (isEnded || other.gameObject == sender || targets.Contains(other.gameObject))
        {
            return;
        }
        targets.Add(other.gameObject);
        other.gameObject.SendMessage("OnAttacked", this, SendMessageOptions.DontRequireReceiver);
    }

    public void OnAttackSuccess(GameObject target)
    {
        OnAttackSuccess(target, null, null, true);
    }

    /// <summary>
    /// Shows the target's own effect and sound; showAttackEffect says whether the attack's own show too.
    /// </summary>
    public void OnAttackSuccess(GameObject target, GameObject targetEffect, AudioClip targetSound, bool showAttackEffect)
    {
        isHit = true;
        show(targetEffect, targetSound, target);
        if (showAttackEffect)
        {
            show(effect, sound, target);
            show(effect2, null, target);
        }

        if (sender)
        {
            sender.SendMessage("OnAttacking", target, SendMessageOptions.DontRequireReceiver);
        }
        if (isSingleAttack)
        {
            end();
        }
    }

    void show(GameObject hitEffect, AudioClip hitSound, GameObject target)
    {
        if (hitEffect)
        {
            Instantiate(hitEffect, target.transform.position, Quaternion.identity);
        }
        if (hitSound)
        {
            AudioSource.PlayClipAtPoint(hitSound, target.transform.position);
        }
    }

    void end()
    {
        if (isEnded)
        {
            return;
        }
        isEnded = true;
        if (!isHit && soundForMissing)
        {
            AudioSource.PlayClipAtPoint(soundForMissing, transform.position);
        }
        gameObject.active = false;
        Destroy(this);
    }
}
