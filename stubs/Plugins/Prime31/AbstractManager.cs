// Stand-in for Prime31's plug-in manager base: a manager receives the messages of a native
// plug-in, and there is no native plug-in here, so initializing a manager makes nothing.
using System;
using UnityEngine;

namespace Prime31
{
    public class AbstractManager : MonoBehaviour
    {
        public static void initialize(Type type)
        {
        }
    }
}
