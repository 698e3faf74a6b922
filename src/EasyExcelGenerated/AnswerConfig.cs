// --------------------------------------------------
// Easy Excel for Unity
// EasyExcelGenerated/AnswerConfig.cs
// DON'T MODIFY MANUALLY !
// THIS FILE WAS GENERATED AUTOMATICALLY, DO NOT EDIT.
// --------------------------------------------------

using UnityEngine;
using System.Collections.Generic;
using EasyExcel;

namespace EasyExcelGenerated
{
	[System.Serializable]
	public class AnswerConfig : EasyExcel.EERowData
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
		/// 提问
		/// </summary>
		[UnityEngine.SerializeField]
		private string _subject;

		/// <summary>
		/// 提问
		/// </summary>
		public string subject
		{
			get 
			{
				return this._subject;
			}
		}

		/// <summary>
		/// 支持
		/// </summary>
		[UnityEngine.SerializeField]
		private string _right;

		/// <summary>
		/// 支持
		/// </summary>
		public string right
		{
			get 
			{
				return this._right;
			}
		}

		/// <summary>
		/// 挑衅
		/// </summary>
		[UnityEngine.SerializeField]
		private string _wrong;

		/// <summary>
		/// 挑衅
		/// </summary>
		public string wrong
		{
			get 
			{
				return this._wrong;
			}
		}

		/// <summary>
		/// 年龄
		/// </summary>
		[UnityEngine.SerializeField]
		private int _age;

		/// <summary>
		/// 年龄
		/// </summary>
		public int age
		{
			get 
			{
				return this._age;
			}
		}

		/// <summary>
		/// 性别
		/// </summary>
		[UnityEngine.SerializeField]
		private string _gender;

		/// <summary>
		/// 性别
		/// </summary>
		public string gender
		{
			get 
			{
				return this._gender;
			}
		}

		public override void OnAfterSerialized()
		{
		}
	}

}

namespace EasyExcelGenerated
{

	public class GameConfigs_AnswerConfig_Sheet : EasyExcel.EERowDataCollection
	{
		[UnityEngine.SerializeField]
		private List<EasyExcelGenerated.AnswerConfig> elements = new List<EasyExcelGenerated.AnswerConfig>();
		public override void AddData(EasyExcel.EERowData data)
		{
			this.elements.Add(data as EasyExcelGenerated.AnswerConfig);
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
			foreach (EasyExcelGenerated.AnswerConfig element in this.elements)
			{
				element.OnAfterSerialized();
			}
		}
	}

}
