/*
 * An empty component, flagged to also run in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CurvedUITMP : MonoBehaviour
{

}
