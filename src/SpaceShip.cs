/*
 * A ship assembled from ConstructObject parts. SpaceShipInit reparents the parts under this
 * Rigidbody2D, ObjectsInit collects the part components and derives mass and health from the part
 * count, and SpeedCalculating turns thruster directions into force and torque values. Update turns
 * keys into apply flags and raises the static onForce and onStopForce events, FixedUpdate applies
 * those flags as forces, and LateUpdate clamps velocities. Collisions subtract impact speed from
 * health, and Death hides the parts and schedules GameOver. Rise, StopShip, HideShip and
 * DeactivateShip reset the ship or take it apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody2D))]
public class SpaceShip : MonoBehaviour
{
    public delegate void Force (Key setKey);
    public delegate void StopForce (Key setKey);
    /// <summary>
    /// Both events start with an empty delegate, so raising them needs no null check even when
    /// nothing has subscribed.
    /// </summary>
    public static event Force onForce = delegate { };
    public static event StopForce onStopForce = delegate { };

    private bool empty = true;
    public Thruster[] thrusters;
    public Engine[] engines;
    public TorpedoTube[] torpedoTubes;
    public PlasmaGun[] plasmaGuns;
    /// <summary>
    /// PrepareTorpedo advances this index and wraps it to 0 after the last tube.
    /// </summary>
    public int curentTorpedoTube;//индекс текущей торпедной камеры
    private bool torpedoReady;
    private bool hasRadar;
    public bool standalone;//является ли скрипт единственным на объекте

    private bool applyUpForce;
    private bool applyDownForce;
    private bool applyLeftForce;
    private bool applyRightForce;
    private bool applyLeftTorqueForce;
    private bool applyRightTorqueForce;
    private bool destroy;//конструкция уничтожена

    //параметры руля направления
    public float maxTorque;
    public float engineForce;              // сила двигателей
    public float rightThrustForce;         //сила тяги при движении вправо
    public float leftThrustForce;          //сила тяги при движении влево
    public float upThrustForce;            //сила тяги при движении вверх
    public float downThrustForce;          //сила тяги при движении вниз
    public float leftTorqueForce;          //сила вращяющего момента при движении влево
    public float rightTorqueForce;         //сила вращяющего момента при движении вправо
    public float mass;                     //масса корабля
    public float maxHealth;                //максимальное здоров корабля
    public float curentHealth;             //текущее здоровье корабля
    private ConstructObject[] allObjects;
    public GameObject explosionEffect;     // эффект при смерти
    public Rigidbody2D rb2d;

    void Awake() {
        DontDestroyOnLoad (this);//убираем уничтожение корабля при переходе на другую карту
    }

	void Start () {
        
        // A standalone ship gathers every active ConstructObject in the scene itself and activates
        // at once. Otherwise a caller passes the parts to SpaceShipInit.
        if (standalone) {
            ConstructObject[] objects = FindObjectsOfType<ConstructObject>();
            SpaceShipInit(objects);
        }
	}

    public void SpaceShipInit (ConstructObject[] objects) {

        // allObjects and rb2d must be set before ObjectsInit, which reads the part count and
        // writes rb2d.mass.
        allObjects = objects;
        rb2d = GetComponent<Rigidbody2D>();
        

        foreach (ConstructObject item in allObjects)
        {
            item.transform.SetParent(this.transform); //заполняем пустой gameObject-корабля объектами
        }
        empty = false;

        ObjectsInit();
        SpeedCalculating();

        if (standalone) {
            ActivateShip();
        } else {
            // A non-standalone ship reports readiness and is parked at y = 30. Its weapons and HUD
            // updates start only when ActivateShip runs.
            GameManager.instance.ShipIsPrepared();
            this.transform.position = new Vector3(0f, 30f, 0f);
        }
    }

    /// <summary>
    /// Charges each tube and gun with the ship's body and starts the HUD coroutine by name. It sets
    /// fullHealthValue before the first health update so the bar scales against the real maximum.
    /// </summary>
    public void ActivateShip() {

        foreach (TorpedoTube tube in torpedoTubes) {
            tube.Charge(rb2d);
        }
        torpedoReady = true;

        foreach (PlasmaGun gun in plasmaGuns) {
            gun.Charge(rb2d);
        }
        
        StartCoroutine("UpdateUIInfo");

        GameUI.instance.fullHealthValue = maxHealth;
        GameUI.instance.UIUpdateHealh(maxHealth);
    }

    /// <summary>
    /// Fires only the tube at curentTorpedoTube, then blocks firing for one second. With Fire2
    /// held, a torpedo leaves about once a second, cycling tubes 0, 1, 2, 0 for three tubes.
    /// </summary>
    void ShootTorpedo() {

        for (int i = 0; i < torpedoTubes.Length; i++) {
            if (i == curentTorpedoTube) {
                torpedoTubes[i].Shooting();
            }
        }

        torpedoReady = false;
        Invoke("PrepareTorpedo", 1f);
    }

    void PrepareTorpedo() {

        // Wraps to the first tube after the last one.
        if (curentTorpedoTube < torpedoTubes.Length - 1) {
            curentTorpedoTube++;
        } else {
            curentTorpedoTube = 0;
        }
        
        torpedoReady = true;
    }

    IEnumerator UpdateUIDisplay () {

        while (true) {
        }
    }

    IEnumerator UpdateUIInfo () {

        while (true) {

            GameUI.instance.UIUpdateInfo(rb2d.velocity, rb2d.angularVelocity, this.transform.rotation);

            // Refreshes the HUD five times a second rather than every frame. Because it is started
            // by name, HideShip can stop it by the same name.
            yield return new WaitForSeconds(.2f);
        }
    }

	void Update () {

        // While paused, key releases are not read; a force whose key was let go during the pause
        // stops on the first frame after resume.
        if (destroy || GameManager.instance.pause) {
            return;
        }
        //стрельба торпедами
        if (Input.GetButton("Fire2") && torpedoReady) {
            ShootTorpedo();
        }

        //обработка ввода с клавиатуры
        if (Input.GetKeyDown(KeyCode.S)) {
            applyUpForce = true;
            onForce(Key.s);
        } else if (Input.GetKeyUp (KeyCode.S) || applyUpForce && !Input.GetKey(KeyCode.S)) {
            applyUpForce = false;
            onStopForce(Key.s);
        }

        // W drives applyDownForce, which FixedUpdate applies forward along transform.up with
        // engineForce. S drives applyUpForce, which pushes backward.
        if (Input.GetKeyDown(KeyCode.W)) {
            applyDownForce = true;
            onForce(Key.w);
        } else if (Input.GetKeyUp (KeyCode.W) || applyDownForce && !Input.GetKey(KeyCode.W)){
            applyDownForce = false;
            onStopForce(Key.w);
        }

        if (Input.GetKeyDown(KeyCode.A)) {
            applyLeftForce = true;
            onForce(Key.a);
        } else if (Input.GetKeyUp(KeyCode.A) || applyLeftForce && !Input.GetKey(KeyCode.A)) {
            applyLeftForce = false;
            onStopForce(Key.a);
        }

        if (Input.GetKeyDown(KeyCode.D)) {
            applyRightForce = true;
            onForce(Key.d);
        } else if (Input.GetKeyUp(KeyCode.D) || applyRightForce && !Input.GetKey(KeyCode.D)) {
            applyRightForce = false;
            onStopForce(Key.d);
        }

        // Q sets the right-torque flag and E the left-torque flag.
        if (Input.GetKeyDown (KeyCode.Q)) {
            applyRightTorqueForce = true;
            onForce(Key.q);
        } else if (Input.GetKeyUp (KeyCode.Q) || applyRightTorqueForce && !Input.GetKey(KeyCode.Q)) {
            applyRightTorqueForce = false;
            onStopForce(Key.q);
        }

        if (Input.GetKeyDown (KeyCode.E)) {
            applyLeftTorqueForce = true;
            onForce(Key.e);

        } else if (Input.GetKeyUp (KeyCode.E) || applyLeftTorqueForce && !Input.GetKey(KeyCode.E)) {
            applyLeftTorqueForce = false;
            onStopForce(Key.e);
        }
	}

    //обработка физики на корабле
    void FixedUpdate() {

        if (destroy) {
            return;
        }

        if (applyDownForce) {
            // engineForce already includes the share of the down-facing thrusters.
            rb2d.AddForce (transform.up * engineForce, ForceMode2D.Force);
        }

        if (applyUpForce) {
            rb2d.AddForce(transform.up * -upThrustForce, ForceMode2D.Force);
        }

        // Left and right are exclusive: with both held, only the left force applies, and the same
        // holds for the two torques. rightThrustForce is negative, so it pushes along minus
        // transform.right.
        if (applyLeftForce) {
            rb2d.AddForce(this.transform.right * leftThrustForce, ForceMode2D.Force);
        } else if (applyRightForce) {
            rb2d.AddForce(this.transform.right * rightThrustForce, ForceMode2D.Force);
        }

        if (applyLeftTorqueForce) {
            rb2d.AddTorque(leftTorqueForce, ForceMode2D.Force);
        } else if (applyRightTorqueForce) {
            rb2d.AddTorque(rightTorqueForce, ForceMode2D.Force);
        }
    }

    void LateUpdate() {

        if (destroy) {
            return;
        }
        //ограничение скорости для всех осей
        rb2d.velocity = new Vector2(Mathf.Clamp(rb2d.velocity.x, -100, 100), Mathf.Clamp(rb2d.velocity.y, -100, 100));
        // Each axis is clamped separately, so diagonal speed can reach about 141 (the square root
        // of 100² + 100²). Angular velocity is limited to ±100 degrees per second.
        rb2d.angularVelocity = Mathf.Clamp (rb2d.angularVelocity, -100, 100);
    }
	
    /// <summary>
    /// Recomputes parts and forces from the current children, while mass and health still come from
    /// the allObjects array given to SpaceShipInit.
    /// </summary>
    public void BuildShip () {

        ObjectsInit();
        SpeedCalculating();   
    }

    void ObjectsInit() {

        // By default GetComponentsInChildren skips inactive children, so hidden parts are not
        // counted.
        thrusters = this.gameObject.GetComponentsInChildren<Thruster>();
        engines = this.gameObject.GetComponentsInChildren<Engine>();
        torpedoTubes = this.gameObject.GetComponentsInChildren<TorpedoTube>();
        plasmaGuns = this.gameObject.GetComponentsInChildren<PlasmaGun>();

        // The Unity object converts to true when any child has a Radar.
        hasRadar = GetComponentInChildren<Radar>();

        // Each part adds 0.1 to mass and 10 to health; for example, 25 parts give mass 2.5 and
        // health 250.
        rb2d.mass = allObjects.Length * .1f;

        maxHealth = allObjects.Length * 10;
        curentHealth = maxHealth;
    }
	
    void SpeedCalculating() {

        int rightNoTorque = 0;
        int leftNoTorque = 0;
        int up = 0;
        int down = 0;
        int left = 0;
        int right = 0;

        // A side thruster with nonzero torqueForce feeds turning: a left thruster with torque 2
        // adds 2 to left, with -2 it adds 2 to right, and right thrusters mirror this. Zero-torque
        // side thrusters count as straight thrust, and up and down thrusters are simply counted.
        foreach (Thruster cur in thrusters) {

            cur.ApplyResponseKey();
            
            Direction curDirection = cur.direction;
            int curTorque = cur.torqueForce;

            switch (curDirection) {

                case Direction.left:  //если направление двигателя влево
                    if (curTorque > 0) {  //если крутящий момент положительный
                        left += curTorque;
                    } else if (curTorque < 0) {
                        right += Mathf.Abs(curTorque);
                    } else if (curTorque == 0) {
                        leftNoTorque ++;
                    } 
                    break;
                case Direction.right:
                    if (curTorque > 0) {
                        right += curTorque;
                    } else if (curTorque < 0) {
                        left += Mathf.Abs(curTorque);                       
                    } else if (curTorque == 0) {
                        rightNoTorque ++;
                    }
                    break;
                case Direction.up:
                    up ++;
                    break;
                case Direction.down:
                    down ++;
                    break;
            }
        }

        // Turning uses 80 per torque unit, negative for left: left 3 and right 1 give -240 and 80.
        // Straight side thrust is 120 per thruster. engineForce is 120 per Engine plus 80 per down
        // thruster, so 2 engines and 1 down thruster give 320.
        leftTorqueForce = -1f * 80 * left;
        rightTorqueForce = 80 * right;

        leftThrustForce = 120 * leftNoTorque;
        rightThrustForce = -1f * 120 * rightNoTorque;

        upThrustForce = 80 * up;
        downThrustForce = 80 * down;

        engineForce = (120 * engines.Length) + downThrustForce;
    }

    // расчёт столкновений
    void OnCollisionEnter2D(Collision2D coll) {

        float deceleration = 0;

        // Damage equals the impact speed along the contact normal's axis: an axis-aligned normal
        // uses only that component of the relative velocity, any other uses its full length. The
        // body's own velocity is already stopped by the contact here.
        if (coll.contacts[0].normal.x == 0) {
            deceleration = Mathf.Abs(coll.relativeVelocity.y);
        } else if (coll.contacts[0].normal.y == 0) {
            deceleration = Mathf.Abs(coll.relativeVelocity.x); 
        } else {
            deceleration = Mathf.Abs(coll.relativeVelocity.magnitude);
        }

        // For example, a relative velocity of (3, -8) against a normal of (0, 1) costs 8 health.
        // Health can fall below zero, and the HUD still receives that value.
        curentHealth -= deceleration;
        
        if (curentHealth <= 0) {
            Death();
        }

        GameUI.instance.UIUpdateHealh(curentHealth);
    }

    public void RefillHealth (float value) {
        // Healing is capped at maxHealth: 240 plus 30 with a maximum of 250 gives 250.
        curentHealth = Mathf.Min(curentHealth + value, maxHealth);
        GameUI.instance.UIUpdateHealh(curentHealth);
    }

    //эффекты разрушения и деактивации корабля
    void Death () {
        // Motion is zeroed before the parts are hidden. Setting destroy makes Update, FixedUpdate
        // and LateUpdate return early, and GameOver is invoked by name on GameManager two seconds
        // later.
        Instantiate(explosionEffect, this.transform.position, Quaternion.identity);
        StopShip();

        foreach (ConstructObject item in allObjects) {
            item.gameObject.SetActive(false);
            item.Vanish();
        }
        destroy = true;

        GameManager.instance.Invoke("GameOver", 2f);
    }

    public void Rise (int mode) { //mode = 0 - объект после выиграша уровня; mode = 1 объект после респауна;

        // Only a respawn (mode 1) zeroes motion and rotation. Both modes move to the origin,
        // reactivate the parts, restore health and raise onStopForce with Key.x before clearing
        // destroy.
        if (mode == 1) {
            StopShip();
        }
        this.transform.position = Vector2.zero;
        GameUI.instance.UIUpdateHealh(maxHealth);

        foreach (ConstructObject item in allObjects) {
            item.gameObject.SetActive(true);
        }
        curentHealth = maxHealth;
        onStopForce(Key.x);
        destroy = false;        
    }

    public void StopShip() {

        // With the flags cleared, a key that is still held does not thrust again until it is
        // pressed afresh, because only key-down sets a flag.
        applyDownForce = applyUpForce = applyLeftForce = applyRightForce = applyLeftTorqueForce = applyRightTorqueForce = false;
        rb2d.angularVelocity = 0; 
        rb2d.velocity = Vector2.zero;
        transform.rotation = Quaternion.identity;
    }

    public void HideShip () {

        // The name must match the one given to StartCoroutine in ActivateShip for the stop to take
        // effect.
        StopCoroutine("UpdateUIInfo");

        //останавливает техническую инициализацию корабля
        foreach (TorpedoTube tube in torpedoTubes) {
            tube.Discharge();
        }
        torpedoReady = false;

        foreach (PlasmaGun gun in plasmaGuns) {
            gun.Discharge();
        }
        
        StopShip();

        applyDownForce = applyUpForce = applyLeftForce = applyLeftTorqueForce = applyRightTorqueForce = false;
 

        // Parked at the same y = 30 used while a non-standalone ship waits for activation.
        this.transform.position = new Vector3(0f, 30f, 0f);
    }
    public void DeactivateShip() {

        this.transform.position = Vector3.zero;
        this.transform.rotation = Quaternion.identity;

        foreach (TorpedoTube tube in torpedoTubes) {
            tube.Discharge();
        }
        torpedoReady = false;

        foreach (PlasmaGun gun in plasmaGuns) {
            gun.Discharge();
        }


        foreach (ConstructObject item in allObjects) {
            item.gameObject.SetActive(true);
        }

        onStopForce(Key.x);

        // The parts are detached before Destroy so they survive as root objects instead of being
        // destroyed with this one.
        this.gameObject.transform.DetachChildren();
        Destroy (this.gameObject);
    }
}
