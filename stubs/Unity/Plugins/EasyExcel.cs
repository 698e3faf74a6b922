// Stand-in for the Easy Excel runtime: row and sheet base types, the key attribute, and the data manager that loads each sheet from a JSON file under Resources/EasyExcel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace EasyExcel
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EEKeyFieldAttribute : Attribute { }

    [Serializable]
    public abstract class EERowData
    {
        public virtual void OnAfterSerialized() { }
    }

    public abstract class EERowDataCollection
    {
        public abstract void AddData(EERowData data);
        public abstract int GetDataCount();
        public abstract EERowData GetData(int index);
        public abstract void OnAfterSerialized();
    }

    /// <summary>Each sheet class's rows, read from Resources/EasyExcel/&lt;sheet class&gt;.json and kept by their key field.</summary>
    public class EEDataManager
    {
        readonly Dictionary<Type, List<EERowData>> lists = new Dictionary<Type, List<EERowData>>();
        readonly Dictionary<Type, Dictionary<object, EERowData>> byKey = new Dictionary<Type, Dictionary<object, EERowData>>();

        /// <summary>Reads the rows' serialized fields, private ones included, as Unity's serializer stored them.</summary>
        class SerializedFields : DefaultContractResolver
        {
            /// <summary>
            /// Takes every instance field, public or private, whether or not it is marked
            /// [SerializeField]. Unity's serializer stores only public fields and [SerializeField]
            /// ones.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type type) =>
                type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Writable = p.Readable = true;
                return p;
            }
        }

        public void Load()
        {
            var serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new SerializedFields() });
            var sheets = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .Where(t => t.IsSubclassOf(typeof(EERowDataCollection)) && !t.IsAbstract);
            foreach (var sheetType in sheets)
            {
                var file = Resources.Load<TextAsset>("EasyExcel/" + sheetType.Name);
                if (file == null) continue;
                var rowType = sheetType.GetField("elements", BindingFlags.Instance | BindingFlags.NonPublic).FieldType.GetGenericArguments()[0];
                var sheet = (EERowDataCollection)Activator.CreateInstance(sheetType);
                foreach (var row in JArray.Parse(file.text)) sheet.AddData((EERowData)row.ToObject(rowType, serializer));
                sheet.OnAfterSerialized();
                var key = rowType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .First(f => f.GetCustomAttribute<EEKeyFieldAttribute>() != null);
                var rows = Enumerable.Range(0, sheet.GetDataCount()).Select(sheet.GetData).ToList();
                lists[rowType] = rows;
                byKey[rowType] = rows.ToDictionary(r => key.GetValue(r), r => r);
            }
        }

        public T Get<T>(object key) where T : EERowData =>
            byKey.TryGetValue(typeof(T), out var rows) && rows.TryGetValue(key, out var row) ? (T)row : null;

        public List<T> GetList<T>() where T : EERowData =>
            lists.TryGetValue(typeof(T), out var rows) ? rows.Cast<T>().ToList() : new List<T>();
    }
}
