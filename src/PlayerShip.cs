/*
 * Controls the player's hover ship. Each frame while health is above zero, it reads input to
 * throttle, strafe and tilt, keeps hover height with downward raycasts, plays a low-health warning
 * and runs any active super-cannon burst. Trigger pickups heal, grant points, start a speed boost
 * or arm one special shot that the next Fire consumes. Once health reaches zero or the ship sinks
 * below killDepth, Death runs every frame: it spins the ship, spawns explosions and, after 3
 * seconds, destroys the ship and sets the GameController's gameOver.
 */
using UnityEngine;

public class PlayerShip : MonoBehaviour {

    //Physics and Movement
    public Transform[] groundDetectors;
    public Transform[] gunLocations;
    /// <summary>
    /// Index 0 is the normal shot, 1 the rainbow shot and 2 the super-cannon round.
    /// </summary>
    public GameObject[] projectile;

    public float shipFBSpeed = 1.0f;
    public float shipStrafeSpeed = 1.0f;
    public float tiltDegree = 1.0f;
    public float tiltSpeed = 1.0f;
    public float shipMomentum = 1.0f;
    public float brakePower = 1.0f;
    public float acceleration = 1.0f;
    public float hoverDistance = 1.0f;
    public float fallSpeed = 1.0f;
    public float heightRecovery = 1.0f;

    //Mechanics and artistic elements
    public Color colorShift;
    public float maxHealth = 10.0f;
    public float health = 10.0f;
    /// <summary>
    /// Falling to or below this world height kills the ship.
    /// </summary>
    public float killDepth = -10.0f;

    Transform healthBar;
    GameController gm;
    /// <summary>
    /// Set by the speed boost and cleared in InputControl once the boost has decayed back to 1.
    /// While it is set, RecieveDmg ignores all damage.
    /// </summary>
    public bool invulnrable;

    Save saveState;
    /// <summary>
    /// Empty for normal fire, or "RAINBOW" or "SUPER" after a gun pickup. A later pickup overwrites
    /// an unspent one.
    /// </summary>
    private string specialProjectile = string.Empty;

    [HideInInspector]
    public Light engineLight;

    public AudioClip[] lazerSound;
    public AudioClip[] dmgSounds;

    public GameObject[] deathParticles;
    public GameObject finalExplosion;
    private AudioSource sfx;
    public AudioClip[] deathSounds;
    public AudioClip finalExplosionSound;

    public AudioClip[] powerupSounds;

    public ParticleSystem[] engineParticles;
    /// <summary>
    /// Captured from the first engine particle system, so engineParticles needs at least one entry.
    /// Restored when a special shot is spent.
    /// </summary>
    private Color originalParticleColor;

    private UIParticles uiParticles;

    public AudioClip lowHealthSound;
    //timer to make sure the audio clip plays less frequently than once a frame
    private float lowHealthTimer = 0.5f;

    //Bothering with a beam
    private bool fireSuperCannon;
    /// <summary>
    /// Smoothed forward throttle that drives forward movement, engine light and engine pitch.
    /// </summary>
    private float vertDamp;
    /// <summary>
    /// Speed-boost multiplier. A boost pickup sets it to 1.5, and it decays back to 1.
    /// </summary>
    private float vertBoostMult = 1.0f;
    private float superCannonTimer;
    /// <summary>
    /// Counts super-cannon volleys; the burst ends after 50.
    /// </summary>
    private int superCannonIterator;
    /// <summary>
    /// Ensures the death spin, push and camera switch are applied only on the first Death call.
    /// </summary>
    private bool appliedForce;
    private bool playerDestroyed;

    //Timers
    private float particleTimer;
    private float deathTimer;

    private void Start()
    {
        
        saveState = GameObject.FindGameObjectWithTag("SAVE").GetComponent<Save>();
        gm = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        healthBar = GameObject.FindGameObjectWithTag("health").transform;
        colorShift = this.gameObject.renderer.material.color;
        sfx = transform.FindChild("SFX").GetComponent<AudioSource>();


        this.originalParticleColor = engineParticles[0].startColor;

        this.uiParticles = GameObject.FindGameObjectWithTag("ui_particles").GetComponent<UIParticles>();
    }

    private void Update()
    {
        if (this.health > 0)
        {
            this.InputControl();
            this.GroundDetection();

            // Warning threshold is 30% of maxHealth. For example, 10 max gives 3 or less, with the
            // sound repeating every half second.
            if (this.health <= (this.maxHealth * 0.3f))
            {
                this.lowHealthTimer -= Time.deltaTime;

                if (this.lowHealthTimer <= 0)
                {
                    this.lowHealthTimer = 0.5f;
                    this.sfx.PlayOneShot(this.lowHealthSound);
                }
            }

            if (fireSuperCannon == true)
            {
                this.SuperCannon();
            }
        }
        else
        {
            // Runs every frame while health is at or below zero, so the death sequence advances
            // with its timers.
            this.Death(false);
        }

        //this is so dumb but needed because animation lists won't
        //accept new colors since the color is stored at the first
        //visiting position.. the color should lerp back
        this.gameObject.renderer.material.color = colorShift;
        // Called during death as well, so the health bar shrinks to empty.
        this.UserInterface();
    }

    private void InputControl()
    {

        float userVertInput = Input.GetAxis("Vertical");
        float userHorizInput = Input.GetAxis("Horizontal");
        
        // GetKeyDown gives one shot per press, not continuous fire while held.
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Mouse0))
        {
            Fire();
        }

        if (userVertInput < 0)
        {
            // Braking lerps toward the negative input at brakePower, then the clamp stops the
            // throttle at zero, so the ship never reverses.
            vertDamp = Mathf.Lerp(vertDamp, userVertInput, Time.deltaTime * brakePower);
            vertDamp = Mathf.Clamp(vertDamp, 0, Mathf.Infinity);
        }

        else if (userVertInput > 0 || vertDamp > 1.0f)
        {
            // Also taken when the throttle is above 1 after a boost, so the throttle eases back
            // toward the input at the acceleration rate.
            vertDamp = Mathf.Lerp(vertDamp, userVertInput, Time.deltaTime * acceleration);
        }

        else
        {
            // With no input, the throttle coasts toward zero at the shipMomentum rate.
            vertDamp = Mathf.Lerp(vertDamp, userVertInput, Time.deltaTime * shipMomentum);
        }

        //Boost!
        if (this.vertBoostMult > 1.0f)
        {
            // The multiplier drops 2 per second, so a 1.5 boost lasts about 0.25 seconds. It
            // multiplies the throttle on every frame of that time, which compounds.
            this.vertBoostMult = Mathf.MoveTowards(this.vertBoostMult, 1.0f, Time.deltaTime * 2.0f);
            this.vertDamp *= this.vertBoostMult;
        }

        else
        {
            // Reached once the boost has fully decayed, ending the invulnerability the boost
            // pickup granted.
            this.invulnrable = false;
            this.vertBoostMult = 1.0f;
        }


        this.engineLight.intensity = vertDamp * 8.0f;
        // For example, throttle 1 gives light intensity 8 and pitch 1.6; at rest the pitch is 0.1.
        this.audio.pitch = vertDamp * 1.5f + 0.1f;

        // Forward travel is along the ship's local z axis, scaled by the throttle.
        this.rigidbody.transform.Translate(new Vector3(0, 0, vertDamp) * shipFBSpeed * Time.deltaTime);
        this.rigidbody.transform.localPosition += new Vector3(userHorizInput, 0, 0) * shipStrafeSpeed * Time.deltaTime;

        // Input times 100, clamped to plus or minus tiltDegree, so even small input reaches the
        // full tilt.
        Vector3 targetTilt = new Vector3(0, 0, Mathf.Clamp(userHorizInput * 100.0f, -tiltDegree, tiltDegree));

        // tiltSpeed serves as SmoothDampAngle's velocity, which it rewrites each call, so it holds
        // the current roll rate between frames. 0.3 is the smoothing time in seconds.
        float currentTilt =
            Mathf.SmoothDampAngle(
            this.gameObject.transform.eulerAngles.z,
            targetTilt.z,
            ref this.tiltSpeed,
                0.3f
            );

        // Only roll is kept; x and y rotation are forced to zero each frame.
        this.gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, currentTilt);
    }

    private void GroundDetection()
    {
        // Needs at least three ground detectors. The first two check hover range and the third
        // only draws a line three times as long.
        Debug.DrawLine(groundDetectors[0].position, groundDetectors[0].position - new Vector3(0.0f, hoverDistance, 0.0f), Color.green);
        Debug.DrawLine(groundDetectors[1].position, groundDetectors[1].position - new Vector3(0.0f, hoverDistance, 0.0f), Color.green);
        Debug.DrawLine(groundDetectors[2].position, groundDetectors[2].position - new Vector3(0.0f, hoverDistance * 3.0f, 0.0f), Color.red);

        // Falls only when both front detectors find nothing within hoverDistance.
        if (Physics.Raycast(groundDetectors[0].position, Vector3.down, hoverDistance) == false &&
            Physics.Raycast(groundDetectors[1].position, Vector3.down, hoverDistance) == false)
        {
            this.rigidbody.transform.Translate(Vector3.down * Time.deltaTime * fallSpeed);
        }

        else
        {
            RaycastHit hit;

            float distance = 0.0f;

            // Measures from the ship's centre down to three times hoverDistance. On a miss the
            // distance stays 0, which counts as a large gap whenever hoverDistance is at least
            // 1.5.
            if (Physics.Raycast(this.transform.position, Vector3.down, out hit, hoverDistance * 3.0f))
            {
                distance = hit.distance;
            }

            // For example, with hoverDistance 2, a hit at 4 gives a gap of 2 and the ship climbs,
            // while a hit at 2.5 gives 0.5 and nothing changes. The gap is absolute, and the
            // correction is always upward.
            if (Mathf.Abs(distance - hoverDistance) >= 1.5f)
            {
                this.rigidbody.transform.Translate(Vector3.up * Time.deltaTime * heightRecovery);
            }
        }

        if (this.gameObject.transform.position.y <= killDepth)
        {
            // Repeats every frame while the ship is below killDepth, adding force and setting mass
            // each time.
            this.Death(true);
            this.rigidbody.AddForce(Vector3.down * 1000.0f);
            this.rigidbody.mass = 10000.0f;
        }
    }

    private void EngineParticleChange(Color changeColor)
    {
        foreach (ParticleSystem p in this.engineParticles)
        {
            p.startColor = changeColor;
        }
    }

    void Fire()
    {
        //Base case
        if (specialProjectile == string.Empty)
        {
            this.sfx.PlayOneShot(this.lazerSound[0], 0.1f);
            foreach (Transform gun in gunLocations)
            {

                Instantiate(projectile[0], gun.position, Quaternion.Euler(this.gameObject.transform.forward));
            }
        }

        else
        {
            // Any other value of specialProjectile fires nothing.
            switch (specialProjectile)
            {
                case "RAINBOW":
                    // Each special shot is spent on use, and the engine colour reverts.
                    specialProjectile = string.Empty;
                    this.EngineParticleChange(this.originalParticleColor);
                    this.sfx.PlayOneShot(this.lazerSound[1], 1.0f);
                    Instantiate(projectile[1], this.gameObject.transform.position, Quaternion.identity);
                    break;

                case "SUPER":
                    specialProjectile = string.Empty;
                    this.EngineParticleChange(this.originalParticleColor);
                    // Starts the burst that Update drives through SuperCannon.
                    this.fireSuperCannon = true;
                    break;

            }   
        }
    }

    /// <summary>
    /// Fires one volley from every gun each 0.05 seconds, so 50 volleys take about 2.5 seconds.
    /// Because the timer resets to zero, a long frame still fires only one volley.
    /// </summary>
    void SuperCannon()
    {
        this.superCannonTimer += Time.deltaTime;

        if (superCannonTimer >= 0.05f)
        {
            this.superCannonTimer = 0.0f;
            this.superCannonIterator++;
        
            //Fire a raft of bullets....

            foreach (Transform gun in gunLocations)
            {
                Instantiate(this.projectile[2], gun.position, Quaternion.Euler(this.gameObject.transform.forward));
            }

            this.sfx.PlayOneShot(this.lazerSound[2]);

            if (superCannonIterator >= 50)
            {
                fireSuperCannon = false;
                superCannonIterator = 0;
                superCannonTimer = 0;
            }
        }
    }

    void UserInterface()
    {

        // Health as a fraction of max, kept from going below 0. For example, 7 of 10 gives an
        // x-scale of 0.7, which the bar approaches at 8 times deltaTime per frame.
        float healthClamp = Mathf.Clamp(this.health / this.maxHealth, 0.0f, Mathf.Infinity);

        Vector3 healthTarget =
            new Vector3(healthClamp,
            this.healthBar.transform.localScale.y,
            this.healthBar.transform.localScale.z);

        
        this.healthBar.transform.localScale =
            Vector3.Lerp(this.healthBar.transform.localScale,
            healthTarget,
            Time.deltaTime * 8.0f);
        
    }

    /// <summary>
    /// Called with 1 on enemy projectile hits and with 2 by bombs. While the speed boost is active,
    /// damage is ignored entirely.
    /// </summary>
    public void RecieveDmg(int dmg)
    {
        if (this.invulnrable == false)
        {
            // Health can go below zero here. Update then routes to Death, which resets it to 0.
            health -= dmg;

            this.sfx.PlayOneShot(this.dmgSounds[Random.Range(0, this.dmgSounds.Length)]);
            Camera.main.animation.Play("camShake");
            this.gameObject.animation.Play("damage_color_shift");
        }
    }

    /// <summary>
    /// Runs every frame once the ship is dead or has fallen. Setting health to 0 keeps Update
    /// calling it after a fall.
    /// </summary>
    void Death(bool fell)
    {
        this.health = 0;
        this.deathTimer += Time.deltaTime;
        this.particleTimer += Time.deltaTime;

        // One-time death impulse: physics is freed, the ship is spun and pushed forward, and the
        // chase camera switches to death mode.
        if (this.appliedForce == false)
        {
            this.rigidbody.useGravity = true;
            this.rigidbody.constraints = RigidbodyConstraints.None;
            Vector3 deathSpin = new Vector3 (0,-300,2000);
            this.rigidbody.AddTorque(deathSpin);
            this.rigidbody.AddForce(Vector3.forward * 5000.0f);
            GameObject.FindGameObjectWithTag("cam").GetComponent<ChaseCamera>().deathCam = true;
            this.appliedForce = true;
        }

        if (fell == true)
        {
            // A fall death adds a fast downward drift on top of the physics.
            this.rigidbody.transform.Translate(Vector3.down * Time.deltaTime * 100.0f);
        }

        //Generate some explosions

        if (this.particleTimer >= 0.2f)
        {
            // A random explosion every 0.2 seconds, attached to the ship and removed after 3
            // seconds.
            GameObject explode = Instantiate(deathParticles[Random.Range(0, deathParticles.Length)], this.gameObject.transform.position, Quaternion.identity) as GameObject;
            explode.transform.parent = this.gameObject.transform;
            explode.transform.localPosition = Vector3.zero;
            Destroy(explode, 3.0f);

            this.sfx.PlayOneShot(this.deathSounds[Random.Range(0,this.deathSounds.Length)], 0.35f);
            this.particleTimer = 0;
        }

        //Final explosion
        if (this.deathTimer >= 3.0f && playerDestroyed == false)
        {
            Instantiate(finalExplosion, this.gameObject.transform.position, Quaternion.identity);
            AudioSource.PlayClipAtPoint(this.finalExplosionSound, this.gameObject.transform.position);
            this.gm.gameOver = true;
            Destroy(this.gameObject);
        }

        // Winds the engine pitch down toward 0.1 during the death sequence.
        this.audio.pitch = Mathf.MoveTowards(this.audio.pitch, 0.1f, Time.deltaTime * 8.0f);


    }

    void OnCollisionEnter(Collision other)
    {
        // Enemy shots are removed on contact and deal 1 damage.
        if (other.gameObject.tag == "e_proj")
        {
            if (other.gameObject != null)
            {
                Destroy(other.gameObject);
            }
            this.RecieveDmg(1);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Heals only while alive. The heal is a quarter of maxHealth, rounded and capped at max.
        // For example, with max 20 and health 17, the heal of 5 would reach 22, so health becomes
        // 20.
        if (other.gameObject.tag == "health_pu" && this.health > 0)
        {
            this.gm.AwardPoints(25,1);
            Destroy(other.gameObject);
            uiParticles.UIParticleEmit(Color.green, 1.0f);
            this.sfx.PlayOneShot(this.powerupSounds[0]);

            int healthRecover = Mathf.RoundToInt (maxHealth * 0.25f);

            if (healthRecover + this.health >= this.maxHealth)
            {
                this.health = this.maxHealth;
            }

            else
            {
                this.health += healthRecover;
            }
        }

        // Both gun pickups award 750 points, arm their special shot and tint the engine particles
        // to match.
        if (other.gameObject.tag == "gun_pu_01")
        {
            this.gm.AwardPoints(750,1);
            this.sfx.PlayOneShot(this.powerupSounds[1]);
            uiParticles.UIParticleEmit(Color.magenta, 1.0f);
            specialProjectile = "RAINBOW";
            this.EngineParticleChange(Color.magenta);
            Destroy(other.gameObject);
        }

        if (other.gameObject.tag == "gun_pu_02")
        {
            this.gm.AwardPoints(750,1);
            this.sfx.PlayOneShot(this.powerupSounds[2]);
            uiParticles.UIParticleEmit(Color.yellow, 1.0f);
            specialProjectile = "SUPER";
            this.EngineParticleChange(Color.yellow);
            Destroy(other.gameObject);
        }

        // Ignored while a boost is already active. Otherwise it grants invulnerability and sets
        // the throttle multiplier to 1.5 for InputControl to decay.
        if (other.gameObject.tag == "speed_boost" && this.invulnrable == false)
        {
            this.gm.AwardPoints(750,1);
            this.invulnrable = true;
            this.sfx.PlayOneShot(this.powerupSounds[3]);
            
            uiParticles.UIParticleEmit(Color.cyan, 1.0f);
            this.vertBoostMult = 1.5f;
            Destroy(other.gameObject);
        }
    }
}
