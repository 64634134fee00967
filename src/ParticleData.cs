/*
 * Value-type state for one particle: motion, orientation, size, remaining life and whether it is
 * active.
 */
using UnityEngine;

public struct ParticleData
{
    public Vector3 Pos;
    public Vector3 Speed;
    public Vector3 Target;
    public Quaternion Rotation;
    public float Scale;
    public float Life;
    public bool Active;
    
}
