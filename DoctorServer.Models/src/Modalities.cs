/*
 * Imaging modality codes from 0, so an unset value reads as CT.
 */
namespace DoctorServer.Models
{
    public enum Modalities
    {
        CT = 0,        
        MR = 1,
        DX = 2,
        ES = 3,
        US = 4,
        WSI = 5
    }
}
