/*
 * Keeps one instance of each character particle system and repositions it on demand. Every Play
 * method moves and replays that single emitter, so a new call moves the effect from its last
 * position. SetParticleColors tints the fall-out and damage effects, typically with the
 * character's color.
 */
using UnityEngine;

public class CharacterParticles : MonoBehaviour
{
    public ParticleSystem fallOutEffect;
    public ParticleSystem footEffect;
    public ParticleSystem jumpEffect;
    public ParticleSystem punchEffect;
    public ParticleSystem takeDamageEffect;
    public ParticleSystem healEffect;
    public ParticleSystem immoEffect;
    public ParticleSystem freezeEffect;

    public void SetParticleColors(Color c)
	{
        fallOutEffect.startColor = c;
        takeDamageEffect.startColor = c;
    }

    public void PlayFalloutEffect(Vector3 position, Vector3 euler)
    {
        fallOutEffect.transform.position = position;
        fallOutEffect.transform.eulerAngles = euler;
        fallOutEffect.Play();
    }

    public void PlayJumpEffect(Vector3 position)
    {
        jumpEffect.transform.position = position;
        jumpEffect.Play();
    }

    public void PlayPunchEffect(Vector3 position, Vector3 target)
    {
        punchEffect.transform.position = position;
        // Points the emitter's forward axis from the limb toward the aim target.
        punchEffect.transform.LookAt(target);
        punchEffect.Play();
    }

    public void PlayTakeDamageEffect(Vector3 position, Vector3 direction)
    {
        takeDamageEffect.transform.position = position;
        // Looks at a point 5 units along the hit force, so the emitter faces the direction of the
        // push. Its magnitude does not matter.
        takeDamageEffect.transform.LookAt(position + direction.normalized * 5);
        takeDamageEffect.Play();
    }

    public void PlayHealthEffect(Vector3 position)
    {
        healEffect.transform.position = position;
        healEffect.Play();
    }

    public void PlayImmoEffect()
	{
        immoEffect.Play();
	}

    public void StopImmoEffect()
	{
        immoEffect.Stop();
	}

    public void PlayFreezeEffect(Vector3 position)
	{
        freezeEffect.transform.position = position;
        freezeEffect.Play();
	}
}
