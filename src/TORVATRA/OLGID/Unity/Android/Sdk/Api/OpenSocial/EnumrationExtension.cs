/*
 * Converts values of Method, RequestType, Guid and Selector to their request strings through
 * GetValue extension methods. Each one casts the value to int and uses it as an index into a
 * matching string array, so the arrays must list their strings in the same order as the values,
 * starting from zero. A value past the end of its array throws IndexOutOfRangeException.
 */
using System;
using TORVATRA.OLGID.Unity.OlgId;
using UnityEngine;

namespace TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial
{
    public static class EnumrationExtension
    {
        private static readonly string[] Methods =
        {
            "Get",
            "Put",
            "Post",
            "Delete",
        };

        public static string GetValue(this Method Value)
        {
            // For example, an index of 2 yields "Post" and an index of 3 yields "Delete".
            return Methods[(int) Value];
        }

        private static readonly string[] RequestTypes =
        {
            "Request",
            "Batch",
        };

        public static string GetValue(this RequestType Value)
        {
            return RequestTypes[(int) Value];
        }

        private static readonly string[] Guids =
        {
            "@me",
        };

        public static string GetValue(this Guid Value)
        {
            return Guids[(int) Value];
        }

        private static readonly string[] Selectors =
        {
            "@self",
            "@friends",
            "@all",
        };

        public static string GetValue(this Selector Value)
        {
            return Selectors[(int) Value];
        }
    }
}
