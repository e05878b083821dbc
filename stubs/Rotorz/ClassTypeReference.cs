// Stand-in for Rotorz.TypeReferences: a reference to a class kept as the class's name, so that an asset can
// pick a type in the inspector, and the attribute that limits the choice to subclasses of a base type.
using System;
using System.Linq;
using UnityEngine;

namespace Rotorz.TypeReferences
{
    [Serializable]
    public sealed class ClassTypeReference
    {
        [SerializeField]
        private string classRef;

        [NonSerialized]
        private Type type;

        public ClassTypeReference() { }

        /// <summary>A class by its assembly-qualified name, or by its full name in any loaded assembly.</summary>
        public ClassTypeReference(string typeName) => classRef = typeName;

        public ClassTypeReference(Type type)
        {
            classRef = type == null ? "" : $"{type.FullName}, {type.Assembly.GetName().Name}";
            this.type = type;
        }

        /// <summary>The class named, or null when there is none or it can't be found.</summary>
        public Type Type
        {
            get
            {
                if (type == null && !string.IsNullOrEmpty(classRef))
                {
                    type = Type.GetType(classRef, false) ?? AppDomain.CurrentDomain.GetAssemblies()
                        .Select(a => a.GetType(classRef.Split(',')[0].Trim(), false)).FirstOrDefault(t => t != null);
                }
                return type;
            }
        }

        public override string ToString() => Type != null ? Type.FullName : "(None)";
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ClassTypeConstraintAttribute : Attribute
    {
        public readonly Type BaseType;

        public ClassTypeConstraintAttribute(Type baseType) => BaseType = baseType;
    }
}
