/*
 * Free-flying camera that glides toward StartPos for its first 1.5 seconds, then hands over to
 * smoothed input movement and rotation clamped to a box. CameraShake and CameraShakeMelee only
 * raise flags, and Update turns each into timed random jitter around the last recorded position.
 * Start hides the controls CanvasGroup, and every Update shows it again.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class CameraMovement : MonoBehaviour
{
    public static CameraMovement Instance { get; private set; }
    public float MoveSpeed = 1;
    public float RotateSpeed = 1;
    public float DampTime = 3;

    float MoveX;
    float MoveY;
    float tempMoveX;
    float tempMoveY;
    float LookX;
    float LookY;
    float tempLookX;
    float tempLookY;

    public float xMinLimit, xMaxLimit, yMinLimit, yMaxLimit, zMinLimit, zMaxLimit;
    public Transform Parent;

    [Space(5)]
    [Header("Shaking Melee")]
    public bool shaketrueMelee;
    public float shakeDurationMelee;
    public float shakeAmountMelee = 0.7f;
    public float decreaseFactorMelee = 1.0f;

    [Space(5)]
    [Header("Shaking Blast")]
    public bool shaketrue;
    public float shakeDuration;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Transform Self;
    [SerializeField]
    bool Initialized;
    public Transform StartPos;
    public CanvasGroup Group;


    Vector3 originalPos;
    float TimeDelay = 0;

    void Awake()
    {
        // The first instance to wake stays as Instance; later ones keep running but are not
        // registered.
        if (Instance != null) return;
        Instance = this;

    }

    void Start()
    {
        Self = this.GetComponent<Transform>();

        Group.alpha = 0;

        Group.interactable = false;

        Group.blocksRaycasts = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!Initialized)
        {


            if (TimeDelay < 1.5f)
            {
                TimeDelay += Time.deltaTime;
                // Each intro frame covers 2*deltaTime of the remaining gap, about 3% at 60 fps, so
                // the camera eases toward StartPos rather than landing on it exactly.
                Self.position = Vector3.Lerp(Self.position, StartPos.position, 2f * Time.deltaTime);
                Self.rotation = Quaternion.Lerp(Self.rotation, StartPos.rotation, 2f * Time.deltaTime);
            }
            else if (TimeDelay >= 1.5f)
            {
                Initialized = true;
            }
        }



        if (shaketrue)
        {
            if (shakeDuration > 0)
            {
                transform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
                shakeDuration -= Time.deltaTime * decreaseFactor;
            }
            else
            {
                // Resetting to 1 means any later blast shake lasts one second at decreaseFactor 1,
                // whatever the inspector value was.
                shakeDuration = 1f;
                transform.localPosition = originalPos;
                shaketrue = false;
            }
        }



        if (shaketrueMelee)
        {
            if (shakeDurationMelee > 0)
            {
                // Both shakes offset from the same originalPos, so if both run in one frame the
                // melee offset replaces the blast one.
                transform.localPosition = originalPos + Random.insideUnitSphere * shakeAmountMelee;
                shakeDurationMelee -= Time.deltaTime * decreaseFactorMelee;
            }
            else
            {
                shakeDurationMelee = 1f;
                transform.localPosition = originalPos;
                shaketrueMelee = false;
            }
        }
        Group.alpha = 1;

        Group.interactable = true;

        Group.blocksRaycasts = true;
        tempMoveX = CrossPlatformInputManager.GetAxis("Vertical 1") * MoveSpeed;
        tempMoveY = CrossPlatformInputManager.GetAxis("Horizontal 1") * MoveSpeed;

        tempLookX = CrossPlatformInputManager.GetAxis("Mouse X") * RotateSpeed;
        tempLookY = CrossPlatformInputManager.GetAxis("Mouse Y") * RotateSpeed;
        if (Initialized) 
        {
            // With DampTime 3 at 60 fps, each frame closes 5% of the gap to the raw input, so
            // motion eases in and coasts after release.
            MoveX = Mathf.Lerp(MoveX, tempMoveX, DampTime * Time.deltaTime);
            MoveY = Mathf.Lerp(MoveY, tempMoveY, DampTime * Time.deltaTime);

            LookX = Mathf.Lerp(LookX, tempLookX, DampTime * Time.deltaTime);
            LookY = Mathf.Lerp(LookY, tempLookY, DampTime * Time.deltaTime);

            MoveCamera(MoveX, MoveY);
            RotateCamera(LookX, LookY);
        }
        // This is recorded after movement, so the next frame's shake centres on where the camera
        // ended up.
        originalPos = Self.localPosition;
    }

    void MoveCamera(float x, float y)
    {
        Self.Translate(y * Time.deltaTime, 0, x * Time.deltaTime, Space.Self);
        // Clamping in world space after the local move keeps the camera inside the limit box
        // whichever way it faces.
        Self.position = new Vector3(Mathf.Clamp(Self.position.x, xMinLimit, xMaxLimit),
                                    Mathf.Clamp(Self.position.y, yMinLimit, yMaxLimit),
                                    Mathf.Clamp(Self.position.z, zMinLimit, zMaxLimit));
    }

    void RotateCamera(float x, float y)
    {
        // Yaw turns around world up so the horizon never rolls. Pitch turns around the camera's
        // own x axis and is negated so that positive Mouse Y tilts the view upward.
        Self.Rotate(0, x * Time.deltaTime, 0, Space.World);
        Self.Rotate(-y * Time.deltaTime, 0, 0, Space.Self);
    }

    public void CameraShake()
    {
        shaketrue = true;
    }

    public void CameraShakeMelee()
    {
        shaketrueMelee = true;
    }
}
