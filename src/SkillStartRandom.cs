/*
 * Holds per-start-point angle ranges used to scatter untargeted skill shots.
 */
using UnityEngine;


public class SkillStartRandom : MonoBehaviour
{
    public ScatteredRandomAngle randomAngle;
}
