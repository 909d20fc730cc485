/*
 * Holds configuration values as plain settable properties, with no validation or defaults, so
 * XmlSerializer can read and write them as one XML document.
 */
using System.Xml.Serialization;

namespace Printery.Configuration
{
	/// <summary>
	/// XmlSerializer reads and writes a root element named Config rather than the class name, so
	/// renaming the class keeps stored files readable but changing this string does not.
	/// </summary>
	[XmlRoot("Config")]
	public class ConfigInternal
	{
		/// <summary>
		/// XmlSerializer skips these private fields and goes through the public properties instead,
		/// so each element is named after its property.
		/// </summary>
		private string _ServerIP;

		private bool _AutoRoundLessFive;

		private bool _OpenFeePanel;

		private string _CompanyName;

		private string _CompanyFullName;

		private string _SystemName;

		private bool _AutoWaste;

		/// <summary>
		/// If an element is missing from the XML, its int stays 0 and its bool stays false.
		/// </summary>
		private int _MinWaste;

		private int _DefaultWasteRatio;

		public string ServerIP
		{
			get
			{
				return _ServerIP;
			}
			set
			{
				_ServerIP = value;
			}
		}

		public bool AutoRoundLessFive
		{
			get
			{
				return _AutoRoundLessFive;
			}
			set
			{
				_AutoRoundLessFive = value;
			}
		}

		public bool OpenFeePanel
		{
			get
			{
				return _OpenFeePanel;
			}
			set
			{
				_OpenFeePanel = value;
			}
		}

		public string CompanyName
		{
			get
			{
				return _CompanyName;
			}
			set
			{
				_CompanyName = value;
			}
		}

		public string CompanyFullName
		{
			get
			{
				return _CompanyFullName;
			}
			set
			{
				_CompanyFullName = value;
			}
		}

		public string SystemName
		{
			get
			{
				return _SystemName;
			}
			set
			{
				_SystemName = value;
			}
		}

		public bool AutoWaste
		{
			get
			{
				return _AutoWaste;
			}
			set
			{
				_AutoWaste = value;
			}
		}

		public int MinWaste
		{
			get
			{
				return _MinWaste;
			}
			set
			{
				_MinWaste = value;
			}
		}

		public int DefaultWasteRatio
		{
			get
			{
				return _DefaultWasteRatio;
			}
			set
			{
				_DefaultWasteRatio = value;
			}
		}

		/// <summary>
		/// This auto-property serializes the same way as an UpdateUrl element, and it stays null if
		/// that element is missing.
		/// </summary>
		public string UpdateUrl { get; set; }
	}
}
