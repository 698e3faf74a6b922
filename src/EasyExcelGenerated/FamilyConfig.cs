// --------------------------------------------------
// Easy Excel for Unity
// EasyExcelGenerated/FamilyConfig.cs
// DON'T MODIFY MANUALLY !
// THIS FILE WAS GENERATED AUTOMATICALLY, DO NOT EDIT.
// --------------------------------------------------

using UnityEngine;
using System.Collections.Generic;
using EasyExcel;

namespace EasyExcelGenerated
{
	[System.Serializable]
	public class FamilyConfig : EasyExcel.EERowData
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
		/// 头像
		/// </summary>
		[UnityEngine.SerializeField]
		private string _head;

		/// <summary>
		/// 头像
		/// </summary>
		public string head
		{
			get 
			{
				return this._head;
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

		/// <summary>
		/// 类型
		/// </summary>
		[UnityEngine.SerializeField]
		private int _type;

		/// <summary>
		/// 类型
		/// </summary>
		public int type
		{
			get 
			{
				return this._type;
			}
		}

		/// <summary>
		/// 内容
		/// </summary>
		[UnityEngine.SerializeField]
		private string _content;

		/// <summary>
		/// 内容
		/// </summary>
		public string content
		{
			get 
			{
				return this._content;
			}
		}

		public override void OnAfterSerialized()
		{
		}
	}

}

namespace EasyExcelGenerated
{

	public class ChatRoomConfig_FamilyConfig_Sheet : EasyExcel.EERowDataCollection
	{
		[UnityEngine.SerializeField]
		private List<EasyExcelGenerated.FamilyConfig> elements = new List<EasyExcelGenerated.FamilyConfig>();
		public override void AddData(EasyExcel.EERowData data)
		{
			this.elements.Add(data as EasyExcelGenerated.FamilyConfig);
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
			foreach (EasyExcelGenerated.FamilyConfig element in this.elements)
			{
				element.OnAfterSerialized();
			}
		}
	}

}
