/*
 * Empty component; ReportAchievements keeps a field of this type.
 */
using UnityEngine;

public class KongregateWrapper : MonoBehaviour
{
}
