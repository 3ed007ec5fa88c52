/*
 * Empty MonoBehaviour base that DefaultNodeRow extends with row layout logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class NodeRow : MonoBehaviour
{
}
