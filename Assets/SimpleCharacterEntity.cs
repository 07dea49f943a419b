/*
 * Runs one character in the scene: Start keeps or randomly picks a type (soldier, terrorist or
 * citizen), applies a random texture and maybe a prop, and arms every character that is not a
 * citizen. Each physics step runs Shoot, lookAtCamera and UpdateMove in turn; only living
 * terrorists shoot and face the camera, and only citizens with a non-zero PatrolTo offset walk.
 * Shots launch a bullet toward the main camera and roll a distance-based chance to damage the
 * player through the CameraControl on the object named global. Hit lowers hp, and Die hands the
 * body to ragdoll physics and reports the kill.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class SimpleCharacterEntity : MonoBehaviour
{
    /// <summary>
    /// When left empty, Start replaces it with soldier, terrorist or citizen; the value picks the
    /// texture set, the weapon and what Die reports.
    /// </summary>
    public string CharacterType = string.Empty;
    public float hp = 1f;
    /// <summary>
    /// Its localPosition is read as an x/z offset from the spawn point; zero on both axes makes a
    /// citizen stand still.
    /// </summary>
    public Transform PatrolTo;
    Vector3 WalkFrom;
    Vector3 WalkTo;
    bool isWalking;
    public Animator CharacterAnimator;
    public Animator WeaponAnimator;
    public Renderer CharacterRenderer;
    public Texture2D[] textures_soldier;
    public GameObject[] props_soldier;
    public Texture2D[] textures_terrorist;
    public GameObject[] props_terrorist;
    public Texture2D[] textures_citizen;
    public GameObject[] props_citizen;
    public string[] animations_citizen;
    public GameObject[] weapons;
    public GameObject weapon;
    /// <summary>
    /// Seconds between shots are drawn uniformly between shootFrequencyMin and shootFrequencyMax.
    /// </summary>
    private float shootFrequencyMin = 0.5f;
    private float shootFrequencyMax = 2f;
    private float shootAccuracy = 0.5f;
    /// <summary>
    /// Random.Range on ints excludes its upper bound, so a shot deals 1 or 2 damage.
    /// </summary>
    private int shootDamageMin = 1;
    private int shootDamageMax = 3;
    /// <summary>
    /// A negative value means no shot is scheduled yet, so Shoot schedules the first shot instead
    /// of firing at once.
    /// </summary>
    private float nextShoot = -1f;
    /// <summary>
    /// Start clears it for citizens; while it is true, Start arms the character.
    /// </summary>
    private bool attacking = true;
    public bool isWaked;
    public GameObject bullet;
    private bool is_terrorist;
    private Renderer _renderer;
    private Transform _cam;
    // Ana kamera kontrolu icin kullanilacak
    private CameraControl _cam_ctrl;
    private Camera cam;
    /// <summary>
    /// -1 marks a walk leg that has not started; UpdateMove then sets it to Time.time.
    /// </summary>
    private float WalkStart = -1;
    /// <summary>
    /// Seconds per world unit: a leg lasts its length times this value, so a 5-unit leg takes 3
    /// seconds.
    /// </summary>
    private float WalkSpeed = 0.6f;
    private float WalkDuration;

    public virtual void Shoot()
    {
        if (!is_terrorist) return;
        if (!attacking) return;
        if (!_cam_ctrl.isPlaying) return;
        if (!(hp > 0)) return;
        // The first eligible call only schedules a shot; at fixedTime 10 that shot comes between
        // 10.5 and 12.
        if (!(nextShoot >= 0))
            nextShoot = Time.fixedTime + UnityEngine.Random.Range(shootFrequencyMin, shootFrequencyMax);
        if (!(nextShoot <= Time.fixedTime)) return;
        nextShoot = Time.fixedTime + UnityEngine.Random.Range(shootFrequencyMin, shootFrequencyMax);
        var _camTarget = Camera.main.transform.position;
        var sourcePos = transform.position;
        // Moves the spawn point off the pivot by the renderer's half-size on y and z.
        sourcePos.y = sourcePos.y + CharacterRenderer.bounds.extents.y;
        sourcePos.z = sourcePos.z + CharacterRenderer.bounds.extents.z;
        var b = (GameObject)Instantiate(bullet, sourcePos, Quaternion.identity);
        var _bulletHit = (BulletHit)b.GetComponent(typeof(BulletHit));
        _bulletHit.hitTest = false;
        b.transform.LookAt(_camTarget);
        // Raket gibi fırlat.
        b.GetComponent<Rigidbody>().AddForce(b.transform.forward * 30000);
        _cam_ctrl.EnemyShootSound();
        // Bir hit icin mermilerden biri hasar verebilir;
        var _distance = Vector3.Distance(transform.position, cam.transform.position);
        // The chance grows by one percent per world unit and is clamped to 0.1–0.9, so 5 units
        // gives 0.1, 40 gives 0.4 and 150 gives 0.9.
        var damageChance = _distance / 100;
        if (damageChance < 0.1f) damageChance = 0.1f;
        if (damageChance > 0.9f) damageChance = 0.9f;
        // The float Random.Range includes both ends, so a roll at or below damageChance hurts the
        // player.
        if (!(UnityEngine.Random.Range(0, 1f) <= damageChance))
            return;
        _cam_ctrl.HitPlayer(UnityEngine.Random.Range(shootDamageMin, shootDamageMax), CharacterType);
    }

    public virtual void setAttackingAnimation()
    {
        // A weapon assigned beforehand is kept; otherwise one is picked from weapons, which then
        // must not be empty.
        if (weapon == null)
            // Rasgele bir silah secildi
            weapon = weapons[UnityEngine.Random.Range(0, weapons.Length)];
        weapon.SetActive(true);
        var weaponType = 0;
        Transform weaponGameObject = null;
        var _weaponName = weapon.name;
        // The weapon object's name selects both the WeaponType_int value (1 to 7) and the matching
        // joint under model/weapon/Weapons_Root_jnt; any other name leaves weaponGameObject null.
        if (_weaponName == "Weapon_Pistol")
        {
            weaponType = 1;
            weaponGameObject = transform.Find("model/weapon/Weapons_Root_jnt/Pistol_jnt");
        }
        else if (_weaponName == "Weapon_AssultRifle01")
        {
            weaponType = 2;
            weaponGameObject = transform.Find("model/weapon/Weapons_Root_jnt/AssultRifle01_jnt");
        }
        else if (_weaponName == "Weapon_AssultRifle02")
        {
            weaponType = 3;
            weaponGameObject = transform.Find("model/weapon/Weapons_Root_jnt/AssultRifle02_jnt");
        }
        else if (_weaponName == "Weapon_Shotgun")
        {
            weaponType = 4;
            weaponGameObject = transform.Find("model/weapon/Weapons_Root_jnt/ShotGun_jnt");
        }
        else if (_weaponName == "Weapon_SniperRifle")
        {
            weaponType = 5;
            weaponGameObject = transform.Find("model/weapon/Weapons_Root_jnt/SniperRifle_jnt");
        }
        else if (_weaponName == "Weapon_Rifle")
        {
            weaponType = 6;
            weaponGameObject = transform.Find("model/weapon/Weapons_Root_jnt/Rifle_jnt");
        }
        else if (_weaponName == "Weapon_SubMachineGun")
        {
            weaponType = 7;
            weaponGameObject = transform.Find("model/weapon/Weapons_Root_jnt/SubMachineGun_jnt");
        }
        weaponGameObject.gameObject.SetActive(true);
        // Silahli olan karakterlerin animasyonu
        CharacterAnimator.SetBool("Shoot_b", true);
        // The body and weapon animators get identical Shoot_b and WeaponType_int values.
        WeaponAnimator.SetBool("Shoot_b", true);
        CharacterAnimator.SetInteger("WeaponType_int", weaponType);
        WeaponAnimator.SetInteger("WeaponType_int", weaponType);
    }

    public virtual void FixedUpdate()
    {
        // Each method returns early when it does not apply to this character.
        Shoot();
        lookAtCamera();
        UpdateMove();
    }

    public virtual bool in_camera()
    {
        // Projects two opposite screen corners at a depth of twice the camera's z position.
        var distance = cam.transform.position.z * 2;
        var _left = cam.ScreenToWorldPoint(new Vector3(0, 0, distance));
        var _right = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, distance));
        var _width = _left.x - _right.x;
        // The width is scaled by (1 - width/height) * 0.4 + 0.5; a 1600x900 screen gives (1 -
        // 1.778) * 0.4 + 0.5 ≈ 0.189.
        _width = _width * ((1 - UnityBuiltins.parseFloat(Screen.width) / UnityBuiltins.parseFloat(Screen.height)) * 0.4f + 0.5f);
        var _cam_x_left = cam.transform.position.x - _width;
        var _cam_x_right = cam.transform.position.x + _width;
        // Only x is tested, against a band of _width on either side of the camera's x; y and z are
        // ignored.
        return transform.position.x <= _cam_x_right && transform.position.x >= _cam_x_left;
    }

    public virtual void Start()
    {
        _renderer = (Renderer)GetComponent(typeof(Renderer));
        _cam = Camera.main.transform;
        cam = Camera.main;
        _cam_ctrl = (CameraControl)GameObject.Find("global").GetComponent(typeof(CameraControl));
        isWaked = true;
        // isWaked stays true only when the character starts at or to the right of the main camera
        // along x.
        if (!(_cam.position.x <= transform.position.x))
            isWaked = false;
        if (CharacterType == string.Empty)
        {
            // The int Random.Range excludes 4, so randomChr is 1, 2 or 3.
            var randomChr = UnityEngine.Random.Range(1, 4);
            if (randomChr == 1)
                CharacterType = "soldier";
            if (randomChr == 2)
                CharacterType = "terrorist";
            if (randomChr == 3)
                CharacterType = "citizen";
        }

        if (CharacterType == "citizen")
        {
            attacking = false;
            CharacterRenderer.material.mainTexture = textures_citizen[UnityEngine.Random.Range(0, textures_citizen.Length)];
            // A prop appears when the roll is above 0.4, about 60% of the time; soldiers and
            // terrorists use 0.5.
            if (!(UnityEngine.Random.Range(0, 1f) <= 0.4f))
                props_citizen[UnityEngine.Random.Range(0, props_citizen.Length)].SetActive(true);
            // With a zero x/z offset the citizen plays a random entry of animations_citizen in
            // place; otherwise it walks between its spawn point and spawn plus the offset, keeping
            // its height.
            if (PatrolTo.localPosition.x == 0 && PatrolTo.localPosition.z == 0)
                CharacterAnimator.Play(animations_citizen[UnityEngine.Random.Range(0, animations_citizen.Length)]);
            else
            {
                WalkFrom = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                WalkTo = new Vector3(transform.position.x + PatrolTo.localPosition.x, transform.position.y, transform.position.z + PatrolTo.localPosition.z);
                CharacterAnimator.Play("Walking");
                isWalking = true;
            }
        }

        if (CharacterType == "soldier")
        {
            CharacterRenderer.material.mainTexture = textures_soldier[UnityEngine.Random.Range(0, textures_soldier.Length)];
            if (!(UnityEngine.Random.Range(0, 1f) <= 0.5f))
                props_soldier[UnityEngine.Random.Range(0, props_soldier.Length)].SetActive(true);
        }

        if (CharacterType == "terrorist")
        {
            is_terrorist = true;
            CharacterRenderer.material.mainTexture = textures_terrorist[UnityEngine.Random.Range(0, textures_terrorist.Length)];
            if (!(UnityEngine.Random.Range(0, 1f) <= 0.5f))
                props_terrorist[UnityEngine.Random.Range(0, props_terrorist.Length)].SetActive(true);
        }

        // Ragdoll fizigi pasif ediliyor
        RagdollState(false);
        // Any character that is not a citizen, including an unrecognised type, is armed.
        if (attacking)
            setAttackingAnimation();
    }

    public virtual void UpdateMove()
    {
        if (!isWalking) return;
        // A new leg starts on the first call or once the position equals WalkTo exactly; at
        // arrival the endpoints swap so the character heads back.
        if (WalkStart == -1 || WalkTo == transform.position)
        {
            WalkStart = Time.time;
            var _distance = Vector3.Distance(WalkFrom, WalkTo);
            // The duration is computed before the swap, which is harmless because the distance is
            // the same in both directions.
            WalkDuration = _distance * WalkSpeed;
            var WalkTRS = WalkFrom;
            if (WalkTo == transform.position)
            {
                // Karaktere girilen yerlere geri dön
                WalkFrom = WalkTo;
                WalkTo = WalkTRS;
            }
        }

        // Lerp clamps t to 1, so after WalkDuration the position lands exactly on WalkTo, which
        // starts the next leg on the following step.
        transform.position = Vector3.Lerp(WalkFrom, WalkTo, (Time.time - WalkStart) / WalkDuration);
        transform.LookAt(WalkTo);
    }

    public virtual void RagdollState(bool state)
    {
        // The search includes this object's own Rigidbody; false makes every body kinematic so
        // animation moves it, and true hands them all to physics.
        var rigidbodyElements = GetComponentsInChildren(typeof(Rigidbody));
        foreach (Rigidbody rb in rigidbodyElements)
        {
            rb.isKinematic = !state;
        }
    }

    public virtual void Hit(float damage)
    {
        // Dead characters ignore further hits, so Die runs once; hp 1 hit for 1 drops to 0 and
        // dies.
        if (!(hp > 0)) return;
        hp = hp - damage;
        if (!(hp > 0))
            Die();
    }

    public virtual void Die()
    {
        // Rigidbody desteği için yeni yapı
        if (transform.parent.GetComponent(typeof(drive)) != null)
            transform.parent = null;
        // Walking stops, because otherwise UpdateMove's Lerp would keep overriding the ragdoll's
        // position every physics step.
        isWalking = false;
        var _cameraControl = (CameraControl)GameObject.Find("global").GetComponent(typeof(CameraControl));
        _cameraControl.EnemyHitSound();
        // Killing a soldier costs the player 6–11 and killing a citizen 1–8 (int ranges exclude
        // the top); a terrorist only counts as a kill.
        if (CharacterType == "soldier")
            _cameraControl.HitPlayer(UnityEngine.Random.Range(6, 12), CharacterType);
        if (CharacterType == "citizen")
            _cameraControl.HitPlayer(UnityEngine.Random.Range(1, 9), CharacterType);
        _cameraControl.EntityKilled(CharacterType);
        // From here on physics alone moves the body: ragdoll on, animators off.
        RagdollState(true);
        CharacterAnimator.enabled = false;
        // WeaponAnimator may be unassigned, so it is checked before being disabled.
        if (WeaponAnimator)
            WeaponAnimator.enabled = false;
    }

    public virtual void lookAtCamera()
    {
        // Only a living terrorist turns toward the camera, so a dead body keeps its ragdoll pose.
        if (!is_terrorist) return;
        if (!(hp > 0)) return;
        transform.LookAt(Camera.main.transform);
    }

    public virtual void Main()
    {
    }
}
