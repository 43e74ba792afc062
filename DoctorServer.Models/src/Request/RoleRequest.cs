/*
 * Role payloads: RoleAddRequest carries name, integer code and description for creation, and
 * RoleRequest adds Id for updates.
 */
namespace DoctorServer.Models.Request
{
    public class RoleRequest
    {
        public string Id { get; set; }
        public string Name { get; set; }       
        public int Code { get; set; }       
        public string Description { get; set; }
    }

    public class RoleAddRequest
    {     
        public string Name { get; set; }      
        public int Code { get; set; }        
        public string Description { get; set; }
    }
}
