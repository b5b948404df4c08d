/*
 * Controls the player's fighter: Start caches the controller, animation, limb hit triggers, combo
 * materials and camera, and Update turns keyboard or touch input into movement and the integer
 * state in mode. Fresh punch or kick presses start attacks or pick up items, and a punch and kick
 * pressed close together with full power start the combo. Animation events build attack data for
 * the striking limb, while the OnAttacked and OnAttacking handlers apply damage, deaths and lives
 * and award score and power. Health and power bars ease toward their fractions each frame.
 */
using UnityEngine;

public class MainCharacter : MonoBehaviour
{
    public static MainCharacter instance;

    public EasyMobileJoystick moveJoystick;
    public GUITexture punchButton;
    public GUITexture kickButton;
    public float hpMax = 100;
    /// <summary>
    /// Current health; setHP clamps it only from above, so damage in OnAttacked can take it below
    /// zero, and a respawn resets it to hpMax.
    /// </summary>
    private float hp;
    /// <summary>
    /// When set, hits still play reactions and shouts but take no health, so the character cannot
    /// die.
    /// </summary>
    public bool infiniteHp;

    public float powerMax = 10;
    /// <summary>
    /// Combo meter: each landed hit outside a combo adds one through setPower, and starting a combo
    /// sets it back to zero.
    /// </summary>
    private float power;
    /// <summary>
    /// Largest gap in seconds between the latest punch press and the latest kick press that still
    /// starts a combo; a punch at 10.00 and a kick at 10.20 give .20, under .25.
    /// </summary>
    public float comboTapDelay = .25f;

    public float damage = 20;
    public float speedAttack = .5f;
    public float speedWalk = 1.7f;
    public float speedRun = 3;

    public float dizzyTime = 3;
    /// <summary>
    /// Compared with Random.value on each non-fatal hit, so it acts as the chance of an injury
    /// shout.
    /// </summary>
    public float injuryShoutRate = 1;

    private CharacterController physicalBody;
    private Animation player;
    private Transform thisTransform;
    public Transform cameraTransform;
    /// <summary>
    /// For perspective cameras, true makes the joystick rotate input by the camera's flattened up
    /// vector and leaves keyboard input in world axes; otherwise input goes through the camera's
    /// TransformDirection.
    /// </summary>
    public bool useNewCameraDirectionAlgorithm;
    /// <summary>
    /// Falling speed accumulated from gravity, reset to zero whenever the controller reports it is
    /// grounded.
    /// </summary>
    private Vector3 velocity;

    /// <summary>
    /// Press state: 0 not pressed, 1 newly pressed and waiting to be used, 2 already used by an
    /// attack, so holding the button repeats nothing until it is released.
    /// </summary>
    private int punchButtonState = 0;
    private int kickButtonState = 0;
    private float punchButtonLast;
    private float kickButtonLast;

    private GameObject LKick;
    private GameObject RKick;
    private GameObject LPunch;
    private GameObject RPunch;

    /// <summary>
    /// Alternates between 0 and 1 each time a punch or kick finishes; with attackEnd and attackLast
    /// (2 punch, 3 kick) it picks the second clip of a same-button chain.
    /// </summary>
    private float attackPhase;
    private float attackEnd;
    private int attackLast;

    /// <summary>
    /// Clip names given to the child Animation component; each must name a clip it holds.
    /// </summary>
    public string animationIdle = "CH_A=idle_DA";
    public string animationWalk = "CH_A=walk_CC";
    public string animationRun = "CH_A=runSlow_A";
    public string animationPick = "CH_A=pickUpItem_AA";
    public string animationPunch1 = "CH_A=punch_CB_event";
    public string animationPunch2 = "CH_A=punch_DB_event";
    public string animationKick1 = "CH_A=kick_DA_event";
    public string animationKick2 = "CH_A=kick_E_event";
    public string animationCombo = "CH_A=combo_A_event";
    public string[] animationHits = new string[] { "CH_A=getHit_BA", "CH_A=getHit_AB" };
    public string animationDeath = "CH_A=death_AB";

    private ItemDetector detector;

    public Transform respawnPoint;
    private float timer;

    public Transform hpBarPivot;
    public Transform powerBarPivot;
    private float hpBarX;
    private float hpBarW;
    /// <summary>
    /// Displayed bar fractions, eased toward the real values in Update rather than set directly.
    /// </summary>
    private float hpBarNum;
    private float powerBarX;
    private float powerBarW;
    private float powerBarNum;

    /// <summary>
    /// First child SkinnedMeshRenderer with more than one material; its materials are swapped
    /// between the original and combo sets.
    /// </summary>
    private SkinnedMeshRenderer charRender;
    public AudioClip[] punchSound;
    public AudioClip[] kickSound;
    public AudioClip[] missSound;
    public AudioClip fallSound;
    public AudioClip[] comboStartSound;
    public AudioClip[] injuryShout;
    public AudioClip deathShout;

    public Material comboMaterialHead;
    public Material comboMaterialBody;
    /// <summary>
    /// Swapped onto charRender when power fills and restored when a combo ends or the character
    /// dies.
    /// </summary>
    private Material[] comboMaterials;
    private Material[] originalMaterials;

    public ParticleEmitter arua;
    public GUIElement comboIntro;
    public GameObject[] effectHit;
    public GameObject[] effectHit2;
    public GameObject effectCombo;
    public GameObject effectFocus;
    /// <summary>
    /// Instance of effectFocus parented to the right punch trigger; while it exists the combo
    /// handling in Update leaves the slowed time scale in place.
    /// </summary>
    private GameObject _effectCombo;

    /// <summary>
    /// Set once the combo clip has been started so the mode 4 setup in Update runs a single time
    /// per combo.
    /// </summary>
    private bool isDoingCombo;
    private bool isGameEnd;

    private Vector3 direction;
    /// <summary>
    /// State: 0 idle, 1 moving, 2 punch, 3 kick, 4 combo, 5 hit reaction, 6 dead, 7 picking up.
    /// Movement runs only below 5, and any mode but 6 returns to 0 when the current clip stops.
    /// </summary>
    private int mode;

    void Start()
    {
        // On keyboard platforms the on-screen buttons and joystick are hidden and the joystick
        // disabled.
        if (MainData.isComputer)
        {
            punchButton.enabled = false;
            kickButton.enabled = false;
            moveJoystick.imageJoystick.guiTexture.enabled = false;
            moveJoystick.imageBG.guiTexture.enabled = false;
            moveJoystick.Disable();
        }

        instance = this;

        physicalBody = GetComponent<CharacterController>();
        player = GetComponentInChildren<Animation>();
        thisTransform = physicalBody.GetComponent<Transform>();
        
        // A scene object named PlayerSpawn, when present, overrides the placed start position.
        GameObject ps = GameObject.Find("PlayerSpawn");
        if(ps)
        {
            thisTransform.position = ps.transform.position;
        }

        // All four triggers must exist among the children under these exact names, or the
        // deactivation below throws.
        Collider[] cs = GetComponentsInChildren<Collider>();
        foreach (Collider c in cs)
        {
            if (c.name == "LKick_trigger")
            {
                LKick = c.gameObject;
            }
            if (c.name == "RKick_trigger")
            {
                RKick = c.gameObject;
            }
            if (c.name == "LPunch_trigger")
            {
                LPunch = c.gameObject;
            }
            if (c.name == "RPunch_trigger")
            {
                RPunch = c.gameObject;
            }
        }
        LKick.active = false;
        RKick.active = false;
        LPunch.active = false;
        RPunch.active = false;

        hp = hpMax;
        power = 0;

        // Bars start at the true fractions, full health and empty power, instead of easing up from
        // zero.
        if (hpBarPivot)
        {
            hpBarNum = hp / hpMax;
        }
        if (powerBarPivot)
        {
            powerBarNum = power / powerMax;
        }

        detector = GetComponentInChildren<ItemDetector>();

        // A renderer with more than one material must exist, since charRender is dereferenced
        // below without a check.
        SkinnedMeshRenderer[] srs = GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < srs.Length; i++)
        {
            if (srs[i].materials.Length > 1)
            {
                charRender = srs[i];
                break;
            }
        }

        // Without both combo materials the combo set falls back to the renderer's current
        // materials, so filling power changes nothing visible.
        if (comboMaterialHead && comboMaterialBody)
        {
            comboMaterials = new Material[] { comboMaterialBody, comboMaterialHead };
        }
        else
        {
            comboMaterials = charRender.materials;
        }
        originalMaterials = charRender.materials;

        // The first active camera under the given transform replaces it as the reference for move
        // directions.
        if (cameraTransform)
        {
            Camera[] cams = cameraTransform.GetComponentsInChildren<Camera>();
            foreach (Camera cam in cams)
            {
                if (cam.gameObject.active)
                {
                    cameraTransform = cam.transform;
                    break;
                }
            }
        }
    }

    void OnGameEnd()
    {
        isGameEnd = true;
    }

    public float getHP()
    {
        return hp;
    }
    public float getPower()
    {
        return power;
    }
    /// <summary>
    /// Clamps only at the top; values below zero are kept.
    /// </summary>
    public void setHP(float num)
    {
        hp = num;
        if (hp > hpMax)
        {
            hp = hpMax;
        }
    }
    /// <summary>
    /// Reaching full power switches on the combo look and aura; lowering power does not undo them,
    /// so callers restore originalMaterials and stop the aura themselves.
    /// </summary>
    public void setPower(float num)
    {
        power = num;
        if (power > powerMax)
        {
            power = powerMax;
        }

        if (power >= powerMax)
        {
            charRender.materials = comboMaterials;
            arua.emit = true;
        }
    }
    
    void Update()
    {
        // Everything stops, keyboard input included, while the joystick background object is
        // inactive.
        if (!moveJoystick.imageBG.active)
        {
            return;
        }

        bool bPunch = false;
        bool bKick = false;
        if (MainData.isComputer)
        {
            if (MainData.getButton1Down()) bPunch = true;
            if (MainData.getButton2Down()) bKick = true;
        }
        else
        {
            if (punchButtonState == 0)
            {
                punchButton.color = new Color(.5f, .5f, .5f, .25f);
            }
            else
            {
                punchButton.color = new Color(.5f, .5f, .5f, .5f);
            }
            if (kickButtonState == 0)
            {
                kickButton.color = new Color(.5f, .5f, .5f, .25f);
            }
            else
            {
                kickButton.color = new Color(.5f, .5f, .5f, .5f);
            }

            // One pass per touch plus a final pass for the mouse, which ends the loop when the
            // left button is up.
            for (int i = 0; i < Input.touches.Length + 1; i++)
            {
                Vector2 pos;
                if (i == Input.touches.Length)//mouse
                {
                    if (Input.GetMouseButton(0))
                    {
                        pos = Input.mousePosition;
                    }
                    else
                    {
                        break;
                    }

                    if (punchButton.HitTest(pos))
                    {
                        if (punchButton.gameObject.active)
                            bPunch = true;
                    }
                    if (kickButton.HitTest(pos))
                    {
                        if (kickButton.gameObject.active)
                            bKick = true;
                    }
                }
                else
                {
                    pos = Input.touches[i].position;

                    if (Input.touches[i].phase == TouchPhase.Ended
                        || Input.touches[i].phase == TouchPhase.Canceled)
                    {
                        continue;
                    }

                    if (punchButton.HitTest(pos))
                    {
                        if (punchButton.gameObject.active)
                        {
                            // A touch that begins on a button resets its state, so a new tap
                            // counts as a fresh press even while another finger holds it.
                            if (Input.touches[i].phase == TouchPhase.Began)
                            {
                                punchButtonState = 0;
                            }
                            bPunch = true;
                        }
                    }
                    if (kickButton.HitTest(pos))
                    {
                        if (kickButton.gameObject.active)
                        {
                            if (Input.touches[i].phase == TouchPhase.Began)
                            {
                                kickButtonState = 0;
                            }
                            bKick = true;
                        }
                    }
                }
            }
        }

        // Edge detection: the first frame a button is held moves it from 0 to 1 and stamps the
        // time; any frame without it returns it to 0.
        if (bPunch)
        {
            if (punchButtonState == 0)
            {
                punchButtonState = 1;
                punchButtonLast = Time.time;
            }
        }
        else
        {
            punchButtonState = 0;
        }
        if (bKick)
        {
            if (kickButtonState == 0)
            {
                kickButtonState = 1;
                kickButtonLast = Time.time;
            }
        }
        else
        {
            kickButtonState = 0;
        }

        if (hpBarPivot)
        {
            // Each frame closes a tenth of the gap: health falling from 100 to 80 takes the bar
            // from 1.0 to .98, then .962; negative health shows as zero width.
            hpBarNum += (hp / hpMax - hpBarNum) * .1f;
            hpBarPivot.localScale = new Vector3(Mathf.Max(0, hpBarNum), 1, 1);
        }
        if (powerBarPivot)
        {
            powerBarNum += (power / powerMax - powerBarNum) * .1f;
            powerBarPivot.localScale = new Vector3(Mathf.Max(0, powerBarNum), 1, 1);
        }

        if (Camera.current)
        {
            cameraTransform = Camera.current.transform;
        }
        if (mode < 5)
        {
            if (MainData.isComputer)
            {
                direction = Vector3.zero;
                if (MainData.getUp())
                {
                    direction += Vector3.forward;
                }
                if (MainData.getRight())
                {
                    direction += Vector3.right;
                }
                if (MainData.getDown())
                {
                    direction += Vector3.back;
                }
                if (MainData.getLeft())
                {
                    direction += Vector3.left;
                }

                // Keys are turned into camera space and flattened onto the ground; the diagonal up
                // plus right becomes one unit long.
                if (cameraTransform.camera.isOrthoGraphic
                    || !useNewCameraDirectionAlgorithm)
                {
                    direction = cameraTransform.TransformDirection(direction);
                    direction.y = 0;
                    direction.Normalize();
                }

                if (direction.magnitude > 0)
                {
                    thisTransform.forward = direction.normalized;
                }

                // The step uses the falling speed from before this frame's gravity is added, and a
                // grounded controller resets it; the keyboard path always uses speedRun when
                // moving.
                Vector3 vector;
                vector = transform.forward;
                if (mode == 1)
                {
                    vector *= speedRun;
                }
                else if (mode >= 2 && mode <= 4)
                {
                    vector *= speedAttack;
                }
                else
                {
                    vector *= 0;
                }
                vector += velocity;
                velocity += Physics.gravity * Time.deltaTime;
                vector *= Time.deltaTime;

                if (physicalBody.isGrounded)
                {
                    velocity = Vector3.zero;
                }
                physicalBody.Move(vector);
            }
            else
            {
                if (moveJoystick.position.magnitude < .01f)
                {
                    direction = Vector3.zero;
                }
                else if (cameraTransform)
                {
                    if (!cameraTransform.camera.isOrthoGraphic
                        && useNewCameraDirectionAlgorithm)
                    {
                        // If the camera's flattened up vector points along +x the angle is 90, so
                        // pushing the stick up, (0, 0, 1), yields a world direction of (1, 0, 0).
                        Vector3 xyAxis = cameraTransform.up;
                        xyAxis.y = 0;
                        xyAxis.Normalize();

                        float angle = Vector3.Angle(new Vector3(0, 0, 1), xyAxis);
                        if (xyAxis.x < 0)
                        {
                            angle *= -1;
                        }

                        direction = new Vector3(moveJoystick.lastposition.x, 0, moveJoystick.lastposition.y);
                        if(direction.magnitude > 0)
                        {
                            direction = Quaternion.AngleAxis(angle, Vector3.up) * direction;
                            thisTransform.forward = direction.normalized;
                        }
                    }
                    else
                    {
                        direction = cameraTransform.TransformDirection(new Vector3(moveJoystick.lastposition.x, 0, moveJoystick.lastposition.y));

                        if (direction.magnitude > 0)
                        {
                            direction.y = 0;
                            direction.Normalize();
                            thisTransform.forward = direction.normalized;
                        }
                    }
                }
                else
                {
                    direction = new Vector3(moveJoystick.lastposition.x, 0, moveJoystick.lastposition.y);
                    if (direction.magnitude > 0)
                    {
                        thisTransform.forward = direction.normalized;
                    }
                }
            
                Vector3 vector;
                vector = transform.forward;
                vector.y = 0;
                vector.Normalize();
                // Speed is picked by stick magnitude and scaled by the larger axis: (.3, .5) walks
                // at 1.7 × .5 = .85; (.7, .7) has magnitude about .99 and runs at 3 × .7 = 2.1.
                if (mode == 1)
                {
                    Vector2 p = new Vector2(Mathf.Abs(moveJoystick.position.x), Mathf.Abs(moveJoystick.position.y));
                    if (moveJoystick.position.magnitude >= .9)
                    {
                        vector *= speedRun;
                    }
                    else
                    {
                        vector *= speedWalk;
                    }
                    vector *= (p.x > p.y) ? p.x : p.y;
                }
                else if (mode >= 2 && mode <= 4)
                {
                    vector *= speedAttack;
                }
                else
                {
                    vector *= 0;
                }
                vector += velocity;
                velocity += Physics.gravity * Time.deltaTime;
                vector *= Time.deltaTime;

                if (physicalBody.isGrounded)
                {
                    velocity = Vector3.zero;
                }
                physicalBody.Move(vector);
            }
        }

        // When the current clip ends, a finished punch or kick records data for chaining and a
        // finished combo restores the normal look.
        if (!player.isPlaying && mode != 6)
        {
            if (mode == 2 || mode == 3)
            {
                attackLast = mode;
                attackEnd = Time.time;
                // Punch1 sets the phase to 1 and its end flips it to 0, so a press within .1 s
                // plays Punch2; Punch2's end flips it back to 1, restarting the chain.
                attackPhase = attackPhase == 0 ? 1 : 0;
            }
            if (mode == 4)
            {
                charRender.materials = originalMaterials;
                arua.emit = false;
                isDoingCombo = false;
            }
            if (mode == 6)
            {
                hp = hpMax;
                transform.localPosition = respawnPoint.position;
            }
            mode = 0;
        }

        if (mode == 2 || mode == 3)
        {
            // The combo needs full power and the latest punch and kick presses within
            // comboTapDelay of each other.
            if (power >= powerMax && Mathf.Abs(punchButtonLast - kickButtonLast) < comboTapDelay)
            {
                for (int i = 0; i < comboStartSound.Length; i++)
                {
                    AudioSource.PlayClipAtPoint(comboStartSound[i], transform.position);
                }

                if (comboIntro)
                {
                    if (CameraShake2.instance)
                    {
                        CameraShake2.instance.stop();
                    }

                    comboIntro.gameObject.SetActiveRecursively(true);
                    comboIntro.animation.Play();
                    foreach (AnimationState animationState in comboIntro.animation)
                    {
                        // The intro plays at speed 100 under a time scale of .01, so it runs at
                        // about normal pace while the rest of the game is nearly frozen.
                        animationState.speed = 100;
                    }

                    Time.timeScale = .01f;
                }
                else
                {
                    player.Play(animationCombo);
                }

                mode = 4;
                // Power drops to zero here while the combo look stays on until the finished combo
                // clip is handled above.
                power = 0;
            }
        }

        if (mode == 0 || mode == 1)
        {
            if (punchButtonState == 1)
            {
                punchButtonState = 2;

                // Every pickable item the detector holds is tried first; items whose goPick
                // returns true leave the list, and i steps back so the next entry isn't skipped.
                // Only when none was found does it punch.
                bool picked = false;
                for (int i = 0; i < detector.list.Count; i++)
                {
                    PickableItem pi = detector.list[i].GetComponent<PickableItem>();
                    if (pi)
                    {
                        picked = true;
                        player.Play(animationPick);
                        mode = 7;
                        if (pi.goPick(this))
                        {
                            detector.list.Remove(detector.list[i]);
                            i--;
                        }
                    }
                }

                if (!picked)
                {
                    if (Time.time - attackEnd < .1 && attackPhase == 0 && attackLast == 2)
                    {
                        player.Play(animationPunch2);
                    }
                    else
                    {
                        player.Play(animationPunch1);
                        attackPhase = 1;
                    }

                    mode = 2;
                }
            }
            else if (kickButtonState == 1)
            {
                kickButtonState = 2;

                if (Time.time - attackEnd < .1 && attackPhase == 0 && attackLast == 3)
                {
                    player.Play(animationKick2);
                }
                else
                {
                    player.Play(animationKick1);
                    attackPhase = 1;
                }
                mode = 3;
            }
        }

        if (mode == 0)
        {
            player.Play(animationIdle);

            // A move starts in the same frame, since the moving block below then runs too.
            if (direction.magnitude > 0)
            {
                mode = 1;
            }
        }

        if (mode == 1)
        {
            if (MainData.isComputer)
            {
                player.CrossFade(animationRun, .2f);
            }
            else
            {
                if (moveJoystick.position.magnitude >= .9)
                {
                    player.CrossFade(animationRun, .2f);
            
                }
                else
                {
                    player.CrossFade(animationWalk, .2f);
                    player[animationWalk].speed = moveJoystick.position.magnitude;
                }
            }

            if (direction.magnitude == 0)
            {
                mode = 0;
            }

            if (isGameEnd)
            {
                mode = 0;
            }
        }

        if (mode == 4)
        {
            // Once the intro has finished, the combo clip is started a single time, optionally
            // after spawning the focus effect on the right punch trigger with time slowed again.
            if (comboIntro && !comboIntro.animation.isPlaying)
            {
                if (_effectCombo == null) Time.timeScale = 1;
                if (!isDoingCombo)
                {
                    foreach (AnimationState animationState in comboIntro.animation)
                    {
                        animationState.speed = 1;
                    }
                    comboIntro.gameObject.SetActiveRecursively(false);

                    if (effectFocus)
                    {
                        _effectCombo = Instantiate(effectFocus, RPunch.transform.position, transform.rotation) as GameObject;
                        _effectCombo.transform.parent = RPunch.transform;
                        Time.timeScale = .01f;
                    }
                    else
                    {
                        Time.timeScale = 1;
                    }

                    player.Stop();
                    isDoingCombo = true;
                    player.Play(animationCombo);
                }
            }
        }
        else if (comboIntro && comboIntro.animation.isPlaying)
        {
            foreach (AnimationState animationState in comboIntro.animation)
            {
                animationState.speed = 1;
            }
            Time.timeScale = 1;
            comboIntro.gameObject.SetActiveRecursively(false);
            charRender.materials = originalMaterials;
            arua.emit = false;
        }

        if (mode == 6)
        {
            timer += Time.deltaTime;
            // With lives left, the character respawns after dizzyTime at full health and uses a
            // life; at zero lives it stays in mode 6.
            if (timer > dizzyTime && PlayerData.life>0)
            {
                transform.localPosition = respawnPoint.position;
                hp = hpMax;
                mode = 0;

                PlayerData.life--;
            }
        }
    }

    void AnimationEventReceive(string msg)
    {
        if (msg == "Fall")
        {
            if (fallSound)
            {
                AudioSource.PlayClipAtPoint(fallSound, transform.position);
            }
            return;
        }

        // Any message other than Fall must be one of the four limb names, because data is used
        // below without a null check.
        AttackData data = null;
        if (msg == "Left Punch")
        {
            data = AttackData.create(LPunch, gameObject, 1, damage, true, .1f);
            if (punchSound.Length > 0)
            {
                data.sound = punchSound[Random.Range(0, punchSound.Length)];
            }
        }
        if (msg == "Right Punch")
        {
            data = AttackData.create(RPunch, gameObject, 1, damage, true, .1f);
            if (punchSound.Length > 0)
            {
                data.sound = punchSound[Random.Range(0, punchSound.Length)];
            }
        }
        if (msg == "Left Kick")
        {
            data = AttackData.create(LKick, gameObject, 1, damage, true, .1f);
            if (kickSound.Length > 0)
            {
                data.sound = kickSound[Random.Range(0, kickSound.Length)];
            }
        }
        if (msg == "Right Kick")
        {
            data = AttackData.create(RKick, gameObject, 1, damage, true, .1f);
            if (kickSound.Length > 0)
            {
                data.sound = kickSound[Random.Range(0, kickSound.Length)];
            }
        }

        if (mode == 4)
        {
            if (effectCombo)
            {
                data.effect = effectCombo;
            }
            // Only hits in the first 80 percent of the combo clip count as combo hits: with a 2 s
            // clip, an event at 1.5 s qualifies and one at 1.7 s does not.
            data.isCombo = player[animationCombo].time < player[animationCombo].length * .8;
            data.isSingleAttack = false;
        }
        else if (effectHit.Length > 0)
        {
            data.effect = effectHit[Random.Range(0, effectHit.Length)];

        }
        
        if (missSound.Length > 0)
        {
            data.soundForMissing = missSound[Random.Range(0, missSound.Length)];
        }

        if (effectHit2.Length > 0)
        {
            data.effect2 = effectHit2[Random.Range(0, effectHit2.Length)];
        }
    }

    void OnAttacked(AttackData data)
    {
        // Hits are ignored while dead, picking up an item or performing a combo, and from any team
        // other than 2.
        if (mode >= 6 || mode == 4)
        {
            return;
        }

        if (data.teamID != 2)
        {
            return;
        }

        if (CameraShake2.instance)
        {
            CameraShake2.instance.shake();
        }

        player.Play(animationHits[Random.Range(0, animationHits.Length)]);
        // Mode 5 blocks movement until the hit clip ends.
        mode = 5;

        bool playInjuryShout = true;
        if (!infiniteHp)
        {
            hp -= data.damage;
            if (hp <= 0)
            {
                mode = 6;
                player.Play(animationDeath);
                timer = 0;

                if (power == powerMax)
                {
                    arua.emit = false;
                    charRender.materials = originalMaterials;
                }
                
                setPower(0);

                // With one life left, dying ends the game here; with more, the respawn in Update
                // takes the life instead.
                if(PlayerData.life<=1 )
                {

                    PlayerData.life=0;
                    Fight_StreetMenuController Fsmc = FindObjectOfType(typeof(Fight_StreetMenuController)) as Fight_StreetMenuController;
                    Fsmc.ShowGameOver();
                }

                if (deathShout)
                {
                    AudioSource.PlayClipAtPoint(deathShout, transform.position);
                }
                playInjuryShout = false;
            }
        }
        if (playInjuryShout && injuryShout.Length > 0 && Random.value < injuryShoutRate)
        {
            AudioSource.PlayClipAtPoint(injuryShout[Random.Range(0, injuryShout.Length)], transform.position);
        }

        data.OnAttackSuccess(gameObject);
    }

    float OnAttacking(GameObject enemy)
    {
        // Each landed hit scores 100 and, outside a combo, adds one power; the returned value is
        // this character's damage.
        PlayerData.score += 100;
        if (mode != 4)
        {
            if (power < powerMax)
            {
                setPower(power + 1);
            }
        }
        return damage;
    }
}
