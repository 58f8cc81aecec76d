// Stand-in for Unity's asset format and Instantiate: builds prefabs from their JSON form
// and deep-copies hierarchies with the fields Unity serializes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Prefab
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>An asset: outside the scene, with no lifecycle until instantiated.</summary>
        internal static GameObject Build(JsonElement node)
        {
            var made = new List<(GameObject, JsonElement)>();
            var root = Create(node, null, made);
            foreach (var (go, n) in made)
                if (n.TryGetProperty("components", out var comps))
                    foreach (var entry in comps.EnumerateObject())
                    {
                        var target = entry.Name.EndsWith("Transform") ? go.transform : go.GetComponent(TypeNamed(entry.Name));
                        foreach (var member in entry.Value.EnumerateObject())
                            if (target is Button button && member.Name == "onClick")
                            {
                                button.target = Resolve(root, member.Value[0].GetString());
                                button.method = member.Value[1].GetString();
                            }
                            else Set(target, member.Name, member.Value, root);
                    }
            return root;
        }

        static GameObject Create(JsonElement node, Transform parent, List<(GameObject, JsonElement)> made)
        {
            bool hasComps = node.TryGetProperty("components", out var comps);
            var go = new GameObject(node.GetProperty("name").GetString(), hasComps && comps.TryGetProperty("RectTransform", out _), false);
            if (node.TryGetProperty("active", out var active)) go.activeSelfFlag = active.GetBoolean();
            if (parent != null)
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            if (hasComps)
                foreach (var entry in comps.EnumerateObject())
                    if (!entry.Name.EndsWith("Transform")) go.AddComponent(TypeNamed(entry.Name));
            made.Add((go, node));
            if (node.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Create(child, go.transform, made);
            return go;
        }

        /// <summary>A component type by its name, in the stand-ins or the assemblies built on them.</summary>
        static Type TypeNamed(string name)
        {
            if (types.TryGetValue(name, out var type)) return type;
            var own = typeof(Object).Assembly;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                if (asm == own || asm.GetReferencedAssemblies().Any(a => a.Name == own.GetName().Name))
                    foreach (var t in asm.GetTypes())
                        if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return types[name] = t;
            throw new ArgumentException("No component type " + name);
        }

        static GameObject Resolve(GameObject root, string path)
        {
            var t = path == "" ? root.transform : root.transform.Find(path);
            if (t is null) throw new ArgumentException("No object at " + path + " in " + root.name);
            return t.go;
        }

        static void Set(object target, string name, JsonElement value, GameObject root)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
                var p = t.GetProperty(name, Fields);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, root)); return; }
            }
            throw new ArgumentException("No member " + name + " on " + target.GetType().Name);
        }

        static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(float)) return v.GetSingle();
            if (type.IsEnum) return Enum.Parse(type, v.GetString());
            if (type == typeof(Vector3)) return new Vector3(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
            if (type == typeof(Vector2)) return new Vector2(v[0].GetSingle(), v[1].GetSingle());
            if (type == typeof(Color)) return new Color(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle(), v[3].GetSingle());
            if (type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), v.GetArrayLength());
                for (int i = 0; i < array.Length; i++) array.SetValue(Convert(v[i], type.GetElementType(), root), i);
                return array;
            }
            var s = v.GetString();
            if (s.StartsWith("@"))
            {
                var blank = (Object)Activator.CreateInstance(type);
                blank.name = s.Substring(1);
                return blank;
            }
            var go = Resolve(root, s);
            return type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? go.transform : (object)go.GetComponent(type);
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Anything but a GameObject throws InvalidCastException here, where Unity would also
            // clone a component, through its GameObject, or another kind of Object.
            var source = (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var clone = Clone(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c) Copy(c, (Component)pair.Value, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPos = position ?? source.transform.position;
            clone.transform.localRot = rotation ?? source.transform.rotation;
            Enter(clone);
            Engine.Refresh(clone);
            return clone;
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform, false) { layer = source.layer };
            go.activeSelfFlag = source.activeSelfFlag;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
                if (!(c is Transform))
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType());
                    copy.go = go;
                    go.components.Add(copy);
                    map[c] = copy;
                }
            foreach (var child in source.transform.children)
            {
                var t = Clone(child.go, map).transform;
                t.parentT = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        /// <summary>Every field of the stand-ins' own types but links; of the scripts, what Unity serializes.</summary>
        static void Copy(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if ((f.Attributes & (FieldAttributes.NotSerialized | FieldAttributes.InitOnly)) == 0 && (t.Assembly == typeof(Object).Assembly
                        || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType)))
                        f.SetValue(target, Map(f.GetValue(source), map));
        }

        /// <summary>
        /// Only Object references and arrays are remapped. Any other reference value, such as a
        /// List or an instance of a [Serializable] class, is shared between the original and the
        /// clone, whereas Unity's Instantiate gives the clone its own deep copy. Public fields of
        /// types Unity does not serialize, such as a Dictionary, are copied here too, where Unity
        /// leaves the clone with its own initial value.
        /// </summary>
        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is Array a)
            {
                var result = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) result.SetValue(Map(a.GetValue(i), map), i);
                return result;
            }
            return value;
        }

        static void Enter(GameObject go)
        {
            go.inScene = true;
            Engine.objects.Add(go);
            foreach (var child in go.transform.children) Enter(child.go);
        }
    }
}
