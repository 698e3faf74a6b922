// --------------------------------------------------
// Easy Excel for Unity
// EasyExcelGenerated/NameConfig.cs
// DON'T MODIFY MANUALLY !
// THIS FILE WAS GENERATED AUTOMATICALLY, DO NOT EDIT.
// --------------------------------------------------

using UnityEngine;
using System.Collections.Generic;
using EasyExcel;

namespace EasyExcelGenerated
{
	[System.Serializable]
	public class NameConfig : EasyExcel.EERowData
	{
		/// <summary>
		/// ID
		/// </summary>
		[EasyExcel.EEKeyField()]
		[UnityEngine.SerializeField]
		private int _id;

		/// <summary>
		/// ID
		/// </summary>
		public int id
		{
			get 
			{
				return this._id;
			}
		}

		/// <summary>
		/// 名称
		/// </summary>
		[UnityEngine.SerializeField]
		private string _name;

		/// <summary>
		/// 名称
		/// </summary>
		public string name
		{
			get 
			{
				return this._name;
			}
		}

		public override void OnAfterSerialized()
		{
		}
	}

}

namespace EasyExcelGenerated
{

	public class ChatRoomConfig_NameConfig_Sheet : EasyExcel.EERowDataCollection
	{
		[UnityEngine.SerializeField]
		private List<EasyExcelGenerated.NameConfig> elements = new List<EasyExcelGenerated.NameConfig>();
		public override void AddData(EasyExcel.EERowData data)
		{
			this.elements.Add(data as EasyExcelGenerated.NameConfig);
		}
		public override int GetDataCount()
		{
			return this.elements.Count;
		}
		public override EasyExcel.EERowData GetData(int index)
		{
			return this.elements[index];
		}
		public override void OnAfterSerialized()
		{
			foreach (EasyExcelGenerated.NameConfig element in this.elements)
			{
				element.OnAfterSerialized();
			}
		}
	}

}
