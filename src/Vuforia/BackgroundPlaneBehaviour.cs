/*
 * A concrete Vuforia background plane behaviour, listed in the component menu, that adds no logic.
 */
using UnityEngine;

namespace Vuforia
{
    [AddComponentMenu("Vuforia/AR_Background_Renderer")]
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
    }
}
