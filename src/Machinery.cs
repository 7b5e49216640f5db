/*
 * Plays a movement sound whose pitch follows the speed of the Animator's current state. Awake adds
 * a dedicated AudioSource with playOnAwake turned off, so the source stays silent until
 * `MachineryPlaySound` sets the clip and pitch and plays it. That method reads the speed of
 * animator layer 0 each time it is called.
 */
using UnityEngine;

public class Machinery : MonoBehaviour
{
    //===========================================================================
    //  Public fields
    //===========================================================================

    public AudioClip _sfxMove;

    //===========================================================================
    //  Private fields
    //===========================================================================

    private AudioSource _audioSource;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others -------------------------------------------------------------

    private void Awake()
    {
        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.playOnAwake = false;
    }

    #endregion

    //===========================================================================
    //  Public methods
    //===========================================================================

    public void MachineryPlaySound()
    {
        _audioSource.clip = _sfxMove;
        // The pitch sits halfway between the absolute state speed and 1. A speed of 2 gives 1.5,
        // and a speed of -0.5 gives 0.75. Taking the absolute value means a reversed state sounds
        // the same as a forward one.
        _audioSource.pitch = Mathf.Lerp(Mathf.Abs(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).speed), 1f, 0.5f);
        _audioSource.Play();
    }
}
