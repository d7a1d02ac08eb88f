/*
 * Shakes the camera on this object by moving its local position to a random offset each frame,
 * then puts it back at the position captured in Awake. Begin adds to the remaining time and sets
 * the amplitude, and Once also plays the rumble sound group.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class Shake : MonoBehaviour {

    [SerializeField]
    private float defaultAmount;
    [SerializeField]
    private float defaultDurration;

    [SoundGroupAttribute]
    public string rumbleSfx;

    private float mDurration = 0f;
  
    private float mShakeAmount = 0f;
    private Transform mCamera;
    private Vector3 mOriginalPosition;

    void Awake()
    {
        mCamera = GetComponent<Camera>().transform;
        mOriginalPosition = mCamera.localPosition;
    }

    public void Begin(float amount, float durration)
    {
        // Durations stack while amplitude is replaced: Begin(0.2, 0.5) twice gives about a second
        // of shake at 0.2.
        mDurration += durration;
        mShakeAmount = amount;
    }

    public void Begin(float durration)
    {
        Begin(defaultAmount, durration);
    }

    public void Once()
    {
        Begin(defaultAmount, defaultDurration);
        MasterAudio.PlaySound(rumbleSfx);
    }

    void Update()
    {
        if (mDurration > 0)
        {
            // Offsets are random each frame, around the original position, which is restored when
            // the shake ends.
            mCamera.localPosition = mOriginalPosition + UnityEngine.Random.insideUnitSphere * mShakeAmount;
            mDurration -= Time.deltaTime;
            if (mDurration <= 0)
                mCamera.localPosition = mOriginalPosition;
        }
        else
        {
            // Clears negative time left over from the last frame, so the next Begin's duration
            // isn't reduced by it.
            mDurration = 0f;
        }
    }
}
