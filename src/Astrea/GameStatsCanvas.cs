/*
 * Game stats canvas whose behaviour comes entirely from UIBaseCanvas; it adds no members.
 */
using UnityEngine;

namespace Astrea {
    public class GameStatsCanvas : UIBaseCanvas {
    }
}
