/*
 * Tests the ServiceError factories and the resource strings the models read.
 */
using System;
using System.Linq;
using System.Reflection;
using Dorladex.Models;
using Dorladex.Models.Resources;
using Xunit;

namespace Dorladex.Models.Tests
{
    public class ServiceErrorTests
    {
        [Fact]
        public void ItemsMissingFromTheCacheAreReportedAsResourceNotFound()
        {
            // Each of the six factories reports the code ResourceNotFound with a non-empty
            // message.
            var errors = new Func<ServiceError>[] { ServiceError.AccountNotFound, ServiceError.BillNotFound, ServiceError.PaymentNotFound, ServiceError.ReminderNotFound, ServiceError.ServiceNotFound, ServiceError.ResourceNotFound };
            foreach (var error in errors.Select(f => f()))
            {
                Assert.Equal(ServiceErrorCode.ResourceNotFound, error.Code);
                Assert.False(string.IsNullOrEmpty(error.Message));
            }
            // The first five (every factory except the general ResourceNotFound) each give a
            // different message, so callers can tell them apart by message alone.
            Assert.Equal(5, errors.Take(5).Select(f => f().Message).Distinct().Count());
        }

        [Fact]
        public void ClientSideFailuresCarryTheCodesCallersCheck()
        {
            // These codes are compared as plain strings.
            Assert.Equal("ClientNetworkUnavailable", ServiceError.ClientNetworkUnavailable().Code);
            Assert.Equal("Timeout", ServiceError.Timeout().Code);
            Assert.Equal("RequestCanceled", ServiceError.RequestCanceled().Code);
            Assert.Equal("ServerInternalError", ServiceError.ServerInternalError().Code);
        }

        [Fact]
        public void EveryStringTheModelsReadIsInTheResources()
        {
            // Reflects over every public static string property of Strings. Any value that is null
            // or empty counts as missing.
            var missing = typeof(Strings).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string))
                .Where(p => string.IsNullOrEmpty((string)p.GetValue(null)))
                .Select(p => p.Name)
                .ToList();
            Assert.Empty(missing);
        }
    }
}
