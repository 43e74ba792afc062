/*
 * Wraps a list of grid columns. Required fails only when Columns is null, so an empty list still
 * passes validation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class CustomColumnRequest
    {
        [Required(ErrorMessage = "Danh sách cột không được để trống")]
        public List<GridColumn> Columns { get; set; }
    }
}
