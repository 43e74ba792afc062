using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    //Danh sách các order nằm trong một nhóm
    public class SubClinicalOrderGroup : MongoObject
    {
        //Mã của TreatmentGroup
        public ObjectId GroupId { get; set; }
        //Mã của người tạo
        public ObjectId CreatorId { get; set; }
        //Danh sách xét nghiệm nằm trong nhóm này
        public List<ObjectId> ListOrderId { get; set; }
        /// <summary>
        /// Name and description shown for the group.
        /// </summary>
        public string OrderGroupName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Visibility of the group, kept as an enum value.
        /// </summary>
        public SubClinicalOrderGroupPrivacy Privacy { get; set; }
        /// <summary>
        /// Deletion is a flag; the group and its ListOrderId stay stored.
        /// </summary>
        public bool IsDeleted { get; set; }
    }
}
