using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using RT.UI.Controllers;
using Xunit;

namespace RemoteTech.Tests
{
    /// <summary>
    /// The technician's call jobs on the demo company, behind the licence check: the call list,
    /// a call and its parts, the search, check-in, code lists, start-up configuration, the
    /// previous odometer and the tools menu; then the rules they rest on.
    /// </summary>
    public class CallsTests
    {
        private static Dictionary<string, object> Editability(Call call) => call.callEditability;

        [Fact]
        public void GetCallLoadsCallOneOfTech1()
        {
            using (var r = new TechRequest())
            {
                Call call = r.Controller<CallsController>("http://localhost/api/calls/1").Get(1);

                Assert.Equal(1, call.CallID);
                Assert.Equal("SC1001", call.CallNumber);
                Assert.Equal("P", call.Status);
                Assert.Equal(2, call.TechnicianID);
                Assert.Equal("Acme Offices - Floor 2", call.LocationName);
                Assert.Equal("EQ1001", call.EquipmentNumber);
                Assert.Equal("Tom Tech", call.PrimaryTechnician.Name);
                Assert.Equal("TOTAL", call.MeterReadings.Single().MeterType);
                Assert.Equal(17500, call.MeterReadings[0].LastReadingDisplay);
                Labor labor = call.LaborRecords.Single();
                Assert.Equal(1.5, labor.StandardHours);
                Assert.Equal("Cleared tray 2", labor.Remarks);
                Material material = call.MaterialsUsed.Single();
                Assert.Equal("TONER-X", material.Item);
                Assert.Equal(1000, material.CallMaterialBinID);
                Assert.Equal("jam-report_1000_0.txt", call.Attachments.Single().PathFileName);
                Assert.Empty(call.Holds);
                Assert.True((bool)Editability(call)["editable"]);
                Assert.Equal("primary", Editability(call)["technicianType"]);
            }
        }
    }
}
