/*
 * Names the shooting effect kinds. Members take implicit values 0 to 11 in declaration order.
 */
using UnityEngine;

/// <summary>
/// Shooting FX objects identifiers
/// </summary>
public enum F3DFXType {
    Vulcan,
    SoloGun,
    Sniper,
    ShotGun,
    Seeker,
    RailGun,
    PlasmaGun,
    PlasmaBeam,
    PlasmaBeamHeavy,
    LightningGun,
    FlameRed,
    LaserImpulse
}
