// Stands in for RacingGameKit's arcade handling helper; the scripts only switch it off in the garage.
using UnityEngine;

public class Arcader : MonoBehaviour
{
}
