/*
 * Declares LocalStrage as a class with no members.
 */
using UniRx;
using UnityEngine;

namespace Helper
{
    public class LocalStrage
    {
    }
}
