/*
 * Callback signatures that take a string result or a loaded texture.
 */
using UnityEngine;

namespace BlankFramework
{
    public delegate void BlankActionForString(string result);

    public delegate void BlankActionForTexture(Texture2D texture);
}
