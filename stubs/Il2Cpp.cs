// Stand-in for Il2CppInterop's runtime types and the game's Il2CppSystem proxies: a plain stand-in, not
// Il2CppInterop. Objects are ordinary managed objects; a cast is a managed cast, a type's name is the
// managed class name, and the Il2Cpp collections are the .NET ones.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Il2CppInterop.Runtime.InteropTypes
{
    public class Il2CppObjectBase
    {
        /// <summary>The object as T, or null when it is not a T.</summary>
        public T TryCast<T>() where T : Il2CppObjectBase => this as T;
    }
}

namespace Il2CppInterop.Runtime.InteropTypes.Arrays
{
    /// <summary>A read-only array handed out by the engine (component searches, physics queries).</summary>
    public class Il2CppArrayBase<T> : ReadOnlyCollection<T>
    {
        public Il2CppArrayBase(IList<T> items) : base(items)
        {
        }

        public int Length => Count;
    }
}

namespace Il2CppSystem
{
    public class Object : Il2CppInterop.Runtime.InteropTypes.Il2CppObjectBase
    {
        public Type GetIl2CppType() => new Type(GetType().Name);
    }

    public class Type
    {
        public Type(string name) => Name = name;

        public string Name { get; }
    }
}

namespace Il2CppSystem.Collections.Generic
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }

    public class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
    {
    }
}
