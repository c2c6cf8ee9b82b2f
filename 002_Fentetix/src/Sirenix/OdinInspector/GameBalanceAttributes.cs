/*
 * Declares two field-only, inherited attributes that just keep their constructor arguments, a flag
 * and method names, for whatever reads them.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class GameBalanceBoolAttribute : Attribute
    {
        public GameBalanceBoolAttribute(bool isLastItem = false)
        {
            this.IsLastItem = isLastItem;
        }

        public bool IsLastItem { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class GameBalanceButtonsAttribute : Attribute
    {
        public GameBalanceButtonsAttribute(string[] methods = null)
        {
            // MethodNames stays null when no array is passed.
            this.MethodNames = methods;
        }
        public string[] MethodNames { get; private set; }
    }
}
