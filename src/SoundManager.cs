/*
 * Plays one-shot game sound effects at the main camera's position, chosen by a numeric sound ID.
 */
using lanvarex;
using UnityEngine;

public class SoundManager : MonoBehaviour
{

    public AudioClip bagHitBag;
    public AudioClip bagHitBoard;
    public AudioClip bagToss;
    public AudioClip bagHitBoardB;
    public AudioClip bagHitBoardC;
    public AudioClip applause;

    void Start()
    {

    }
    /// <summary>
    /// IDs 0 to 3 pick bag-on-bag, a random board hit, a toss or applause, and any other ID plays
    /// nothing. PlayClipAtPoint creates a temporary source at the camera, and Camera.main must
    /// exist or the call throws.
    /// </summary>
    public void playSound(int soundID, float volume)
    {
        if (soundID == 0)
        {
            AudioSource.PlayClipAtPoint(bagHitBag, Camera.main.transform.position, volume);

        }
        else if (soundID == 1)
        {
            // Random.Range with int bounds excludes the maximum, so r is 0, 1 or 2 with equal
            // odds. A value of 0 plays the toss clip on top of the first board hit.
            int r = Random.Range(0, 3);
            if (r == 0)
            {
                AudioSource.PlayClipAtPoint(bagHitBoard, Camera.main.transform.position, volume);
                AudioSource.PlayClipAtPoint(bagToss, Camera.main.transform.position, volume);
            }
            else if (r == 1)
            {
                AudioSource.PlayClipAtPoint(bagHitBoardB, Camera.main.transform.position, volume);
            }
            else
            {
                AudioSource.PlayClipAtPoint(bagHitBoardC, Camera.main.transform.position, volume);
            }
        }
        else if (soundID == 2)
        {
            AudioSource.PlayClipAtPoint(bagToss, Camera.main.transform.position, volume);
        }
        else if (soundID == 3)
        {
            AudioSource.PlayClipAtPoint(applause, Camera.main.transform.position, volume);
        }
    }
}
