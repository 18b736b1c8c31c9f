/*
 * Lists Item, Attachment and PrincipalItem as known types for WCF serialization, ignoring which
 * member asks.
 */
using SelraNia.Shared.Web.Common.Entities;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Top.Service.Common
{
	public static class ServiceKnownTypesProvider
	{
		public static IEnumerable<Type> GetKnownTypes(ICustomAttributeProvider provider) => new[] { typeof(Item), typeof(Attachment), typeof(PrincipalItem) };
	}
}
