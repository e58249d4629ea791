/*
 * Keeps a static vipTime shared by all instances, starting at zero.
 */
using Engine;
using UnityEngine;
using Zenject;
using app;

namespace Kitchen
{
   public class TVipStatus : MonoBehaviour
   {
      public static float vipTime = 0;

      [Inject] private ILog _log;
   }
}
