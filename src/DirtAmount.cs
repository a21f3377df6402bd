/*
 * Shrinks one dirt patch while the cloth is held on it and removes the patch once it is small
 * enough. Player calls DecreaseDirt every frame; the parent transform is the part that scales and
 * the part that gets destroyed.
 */
using UnityEngine;

public class DirtAmount : MonoBehaviour
{
    Vector3 newScale = new Vector3(0.05f, 0.05f, 0.05f);
    Vector3 velocity;
    AudioSource dirtCleanDingAudio;
    ParticleSystem dirtSplashParticle;


    void Start()
    {
        dirtCleanDingAudio = GameObject.Find("CleanDingAudio").GetComponent<AudioSource>();
        dirtSplashParticle = GameObject.Find("DirtCleanSplash").GetComponent<ParticleSystem>();
    }

    public void DecreaseDirt()
    {
        transform.parent.localScale = Vector3.MoveTowards(transform.parent.localScale, newScale, 2f * Time.deltaTime);
        // Scale falls by 2 units per second toward 0.05, so a patch starting at 1 clears after 0.4
        // seconds of scrubbing.
        if (transform.parent.localScale.x < 0.2f)
        {
            dirtCleanDingAudio.pitch = Random.Range(0.96f, 1.06f);
            dirtCleanDingAudio.Play();

            dirtSplashParticle.Play();
            Destroy(transform.parent.gameObject);
           
        }

    }
}
