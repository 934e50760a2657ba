// Replacement for PlayMaker (not the real library): the FSM variable types and action attributes the game's actions use.
// Each variable holds its value; implicit conversions make one from a plain value; IsNone marks a variable set to None.
using System;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public string Name = "";
        public bool UseVariable;

        /// <summary>
        /// True for a variable slot set to None (uses a variable, but names none).
        /// </summary>
        public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(Name); } }
    }

    public class FsmBool : NamedVariable
    {
        public bool Value;
        public override string ToString() { return Value.ToString(); }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value;
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
        public override string ToString() { return Value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
    }

    public class FsmInt : NamedVariable
    {
        public int Value;
        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
        public override string ToString() { return Value.ToString(); }
    }

    public class FsmString : NamedVariable
    {
        public string Value = "";
        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
        public override string ToString() { return Value; }
    }

    public class FsmObject : NamedVariable
    {
        public UnityEngine.Object Value;
        public override string ToString() { return Value == null ? "None" : Value.name; }
    }

    /// <summary>
    /// An event an action can send to its FSM, by name.
    /// </summary>
    public class FsmEvent
    {
        public string Name;
        public FsmEvent(string name) { Name = name; }
        public override string ToString() { return Name; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public string Category { get; private set; }
        public ActionCategoryAttribute(string category) { Category = category; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public string Text { get; private set; }
        public TooltipAttribute(string text) { Text = text; }
    }
}
