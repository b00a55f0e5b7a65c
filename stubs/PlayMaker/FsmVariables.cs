// Stand-in for PlayMaker's variables, events and owner fields: the values actions read and the
// names an Fsm matches.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class NamedVariable
    {
        public string Name;
    }

    public class FsmBool : NamedVariable
    {
        public bool Value;

        public static implicit operator FsmBool(bool value)
        {
            FsmBool variable = new FsmBool();
            variable.Value = value;
            return variable;
        }
    }

    public class FsmInt : NamedVariable
    {
        public int Value;
    }

    public class FsmFloat : NamedVariable
    {
        public float Value;

        public static implicit operator FsmFloat(float value)
        {
            FsmFloat variable = new FsmFloat();
            variable.Value = value;
            return variable;
        }
    }

    public class FsmString : NamedVariable
    {
        public string Value;
    }

    /// <summary>An Fsm's named variables.</summary>
    public class FsmVariables
    {
        public FsmFloat[] FloatVariables = new FsmFloat[0];
        public FsmBool[] BoolVariables = new FsmBool[0];
        public FsmInt[] IntVariables = new FsmInt[0];

        public FsmFloat GetFsmFloat(string name)
        {
            return Find(FloatVariables, name);
        }

        public FsmBool GetFsmBool(string name)
        {
            return Find(BoolVariables, name);
        }

        public FsmInt GetFsmInt(string name)
        {
            return Find(IntVariables, name);
        }

        static T Find<T>(T[] variables, string name) where T : NamedVariable
        {
            for (int i = 0; i < variables.Length; i++)
            {
                if (variables[i].Name == name) return variables[i];
            }
            return null;
        }
    }

    public class FsmEvent
    {
        public string Name;

        public FsmEvent(string name)
        {
            Name = name;
        }
    }

    /// <summary>The object an action works on: the Fsm's owner, or GameObject when set.</summary>
    public class FsmOwnerDefault
    {
        public GameObject GameObject;
    }
}
