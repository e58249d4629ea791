/*
 * Returns the given object as a Sprite, or null when it is not a Sprite.
 */
using System;

using Engine;

using UnityEngine;
using UnityEngine.UI;

using app;
using Models;

namespace kitchenLib.uiLib
{

    public static class ItemIcon
    {

        public static Sprite getIcon(UnityEngine.Object obj)
        {
            return obj as Sprite;
        }
    }
}
