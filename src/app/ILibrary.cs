/*
 * Declares an asset library that checks a name and creates transforms or typed Unity objects from
 * it.
 */
using System;
using Engine.Net;
using UnityEngine;

namespace app
{
    public interface ILibrary
    {
        bool isPathAvailable(string name);

        Transform createMovieClip(string name);

        T createObject<T>(string name)  where T : UnityEngine.Object;
    }
}
