using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System.Collections.Generic;

namespace DoctorServer.Models {
    /// <summary>
    /// Dosages is a strength or volume text on the drug. It is unrelated to the Dosage class below,
    /// which describes one dose line.
    /// </summary>
    public class Medication : MongoObject
	{
		/// <summary>
		/// Tên thuốc
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Tên thuốc không dấu
		/// </summary>
		public string UnsignName { get; set; }
		/// <summary>
		/// Dạng thuốc
		/// </summary>
		public MedicationForm Form { get; set; }
		/// <summary>
		/// Hoạt chất
		/// </summary>
		public string ActiveIngredient { get; set; }
		/// <summary>
		/// Đơn vị tính
		/// </summary>
		public string Unit { get; set; }
		/// <summary>
		/// Hàm lượng/Thể tích
		/// </summary>
		public string Dosages { get; set; }
		/// <summary>
		/// Nội dung thanh toán
		/// </summary>
		public string Content { get; set; }
		/// <summary>
		/// Mã thuốc QG
		/// </summary>
		public string PMRCode { get; set; }
		/// <summary>
		/// Đường dùng
		/// </summary>
		public string Route { get; set; }
		/// <summary>
		/// Cách sử dụng
		/// </summary>
		public string Usage { get; set; }

		/// <summary>
		/// Trạng thái tạm ngưng sử dụng, chỉ show ra khi chỉnh sửa medication
		/// nếu để status = 2
		/// </summary>
		public int Status { get; set; }

		public PrivacyUse PrivacyUse { get; set; }

		public ObjectId CreatorId { get; set; }

		/// <summary>
		/// Group names are stored next to the ids. A group renamed later keeps its old name here
		/// until this list is rewritten.
		/// </summary>
		public List<MedicationGroupShare> SharedGroups { get; set; }
		
		public bool IsFunctionalFoods { get; set; }

		/// <summary>
		/// Nhà sản xuất
		/// </summary>
		public Manufacturer Manufacturer { get; set; }
	}

	/// <summary>
	/// Toa thuốc
	/// </summary>
	public class Dosage
	{
		/// <summary>
		/// Hướng dẫn sử dụng thêm
		/// </summary>
		public string AdditionalInstructions { get; set; }
		/// <summary>
		/// Liều số bao nhiêu
		/// </summary>
		public byte Sequence { get; set; }
		/// <summary>
		/// Liều lượng
		/// </summary>
		public string Text { get; set; }
		/// <summary>
		/// Hướng dẫn với bệnh nhân
		/// </summary>
		public string PatientInstruction { get; set; }
		/// <summary>
		/// Thời điểm uống
		/// </summary>
		public Timing Timing { get; set; }
		/// <summary>
		/// Khi cần
		/// </summary>
		public bool AsNeeded { get; set; }
		/// <summary>
		/// Vị trí dùng
		/// </summary>
		public string Site { get; set; }
		/// <summary>
		/// Đường dùng
		/// </summary>
		public LOINCCode Route { get; set; }
		/// <summary>
		/// Cách dùng
		/// </summary>
		public LOINCCode Method { get; set; }
	}

	/// <summary>
	/// Liên kết Medication và Group
	/// </summary>
	public class MedicationGroupShare
	{
		/// <summary>
		/// Embedded in Medication.SharedGroups, with no Id of its own.
		/// </summary>
		public ObjectId GroupId { get; set; }
		public string GroupName { get; set; }
	}

	/// <summary>
	/// Nhà sản xuất, embedded in Medication with no Id of its own.
	/// </summary>
	public class Manufacturer
	{
		/// <summary>
		/// Nước sản xuất
		/// </summary>
		public string Country { get; set; }
	}
}
