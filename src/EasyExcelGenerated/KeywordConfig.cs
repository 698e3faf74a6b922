// --------------------------------------------------
// Easy Excel for Unity
// EasyExcelGenerated/KeywordConfig.cs
// DON'T MODIFY MANUALLY !
// THIS FILE WAS GENERATED AUTOMATICALLY, DO NOT EDIT.
// --------------------------------------------------

using UnityEngine;
using System.Collections.Generic;
using EasyExcel;

namespace EasyExcelGenerated
{
	[System.Serializable]
	public class KeywordConfig : EasyExcel.EERowData
	{
		/// <summary>
		/// 敏感词
		/// </summary>
		[EasyExcel.EEKeyField()]
		[UnityEngine.SerializeField]
		private string _word;

		/// <summary>
		/// 敏感词
		/// </summary>
		public string word
		{
			get 
			{
				return this._word;
			}
		}

		/// <summary>
		/// 替代文本
		/// </summary>
		[UnityEngine.SerializeField]
		private string _value;

		/// <summary>
		/// 替代文本
		/// </summary>
		public string value
		{
			get 
			{
				return this._value;
			}
		}

		public override void OnAfterSerialized()
		{
		}
	}

}

namespace EasyExcelGenerated
{

	public class ChatRoomConfig_KeywordConfig_Sheet : EasyExcel.EERowDataCollection
	{
		[UnityEngine.SerializeField]
		private List<EasyExcelGenerated.KeywordConfig> elements = new List<EasyExcelGenerated.KeywordConfig>();
		public override void AddData(EasyExcel.EERowData data)
		{
			this.elements.Add(data as EasyExcelGenerated.KeywordConfig);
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
			foreach (EasyExcelGenerated.KeywordConfig element in this.elements)
			{
				element.OnAfterSerialized();
			}
		}
	}

}
