// Stand-in for UnityEngine.Animator: parameters are kept; nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetTrigger(string name) => parameters[name] = 1f;
    }
}
