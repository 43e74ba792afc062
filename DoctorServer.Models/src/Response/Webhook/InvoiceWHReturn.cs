/*
 * Three flags named for balance, pushing and deletion, plus a ValidInvoices list.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response.Webhook
{
    public class InvoiceWHReturn
    {
        public bool BalanceOk { get; set; }
        public bool IsOkToPush { get; set; }
        public bool IsDeletable { get; set; }
        public List<InvoiceFromPmrResponse> ValidInvoices { get; set; }

    }
}
