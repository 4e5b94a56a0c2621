// Stand-in for the joystick asset's ETCJoystick: a script that can be enabled and disabled. The
// host's `turn` command does its part.
using UnityEngine;

public class ETCJoystick : MonoBehaviour
{
}
