using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DoctorServer.Models
{
    /// <summary>
    /// Stored fields with no matching property are skipped instead of failing deserialization.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class User : MongoObject
    {
        public string Username { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Kiểu tài khoản
        /// </summary>
        public List<UserType> UserType { get; set; }
        /// <summary>
        /// Có khoá tài khoản không
        /// </summary>
        public AccountStatus AccountStatus { get; set; }

        /// <summary>
        /// Số điện thoại
        /// </summary>
        public string PhoneNo { get; set; }

        /// <summary>
        /// Map user id qua master data user id
        /// </summary>
        public ObjectId MSAId { get; set; }

        /// <summary>
        /// Giới tính
        /// </summary>
        public Sex Sex { get; set; }

        /// <summary>
        /// Họ
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Tên đệm
        /// </summary>
        public string MiddleName { get; set; }

        /// <summary>
        /// Tên
        /// </summary>
        public string LastName { get; set; }

        public string FullName { get; set; }

        /// <summary>
        /// Mã người theo trường thông tin Code trong dynamic
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Số chứng minh nhân dân
        /// </summary>
        public string IdNumber { get; set; }


        /// <summary>
        /// Ngày sinh
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DOB { get; set; }

        /// <summary>
        /// Địa chỉ
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Token documents embedded in the user.
        /// </summary>
        public List<Token> Tokens { get; set; }

        /// <summary>
        /// User được thêm vào một điểm đến nào đó
        /// </summary>
        public ObjectId ProvinceId { get; set; }

        /// <summary>
        /// Ảnh đại diện
        /// </summary>
        [Description("Ảnh")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Token firebase notifi
        /// </summary>
        [Description("Token firebase notifi")]
        public List<FcmToken> FcmTokens { get; set; }

        /// <summary>
        /// Reads back as UTC, because there is no Kind option.
        /// </summary>
        public DateTime? ActiveExpireDate { get; set; }
        public string CodeActive { get; set; }
        /// <summary>
        /// Rank id and name are stored as a pair; the name is used by GetFullName.
        /// </summary>
        public ObjectId? DoctorRankId { get; set; }
        public string DoctorRankName { get; set; }

        public ObjectId? RoomId { get; set; }
        public string RoomName { get; set; }
        /// <summary>
        /// Preference order: FullName, then the name parts, then Username, then "N/A".
        /// DoctorRankName, when set, is put in front.
        /// </summary>
        public string GetFullName()
        {
            if (!string.IsNullOrEmpty(this.FullName))
            {
                // With no DoctorRankName the result still starts with a space. For example,
                // FullName "A B" gives " A B".
                return (string.IsNullOrEmpty(this.DoctorRankName) ? "" : this.DoctorRankName) + " " + this.FullName;
            }

            // LastName is appended unchecked. For example, FirstName "A" with a null LastName
            // gives "A ". If all three parts are empty the result is "", and Username is used
            // instead.
            string fullName = (string.IsNullOrEmpty(this.FirstName) ? "" : this.FirstName + " ") + (string.IsNullOrEmpty(this.MiddleName) ? "" : this.MiddleName + " ") + this.LastName;
            if (!string.IsNullOrEmpty(fullName))
            {
                if (!string.IsNullOrEmpty(this.DoctorRankName))
                {
                    return this.DoctorRankName + " " + fullName;
                }
                return fullName;
            }
            else if (!string.IsNullOrEmpty(this.Username))
            {
                if (!string.IsNullOrEmpty(this.DoctorRankName))
                {
                    return this.DoctorRankName + " " + this.Username;
                }
                return this.Username;
            }
            // Reached only when the name parts and Username are all empty.
            return "N/A";
        }

        /// <summary>
        /// Những tài khoản liên kết với tài khoản này(linh hoạt chức năng với nhau: tác động với nhau)
        /// </summary>
        public List<ObjectId> LinkAccountIds { get; set; }
        /// <summary>
        /// List những cuộc hội thoại của user(youtube, fb, twitter, v.v, group, private,v.v)
        /// </summary>
        public List<ObjectId> ConversationChannels { get; set; }

        //Đang ở dạng khám, doctorconsul, v.v
        public ObjectId CurrentGroupId { get; set; }

        /// <summary>
        /// This lower-case name is used unchanged as the element name.
        /// </summary>
        public string utm_source { get; set; }
    }
    /// <summary>
    /// Stored fields with no matching property are skipped on read.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class Token
    {
        /// <summary>
        /// Timestamp is kept as a string, not a DateTime.
        /// </summary>
        public string Timestamp { get; set; }
        public string Value { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// UserId and CurrentGroupId are strings here but ObjectId on User; convert before
        /// comparing.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Name, type and avatar are separate copies on the token. Changing the User does not
        /// change them.
        /// </summary>
        public List<UserType> UserType { get; set; }
        public string Avatar { get; set; }
        public string CurrentGroupId { get; set; }
    }

    public class OTP : MongoObject
    {
        public string Code { get; set; }
        /// <summary>
        /// Type and Status are plain ints with no enum here.
        /// </summary>
        public int Type { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Nullable; there is no Kind option, so it reads back as UTC.
        /// </summary>
        public DateTime? ExpireDate { get; set; }
    }

    public class AccountToken : MongoObject
    {
        public string UserName { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// Stored as UTC and converted to local time on read.
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime DateCreate { get; set; }
    }

    /// <summary>
    /// Stored fields with no matching property are skipped on read.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class FcmToken
    {
        /// <summary>
        /// ios = 0
        /// android = 1
        /// </summary>
        public byte DeviceType { get; set; }
        public string Token { get; set; }
    }
}
