/*
 * Helpers that turn an IIapItem into an IapItem, read a member name from a lambda, collect IAP
 * names from static classes by reflection, and trim action names for statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using IAPSystem;

namespace IAPSystem
{
	public static class IapExtensions
	{
		public static string GetPropName<TResult>(Expression<Func<TResult>> expression)
		{
			// The cast throws InvalidCastException if the lambda body is not a member access, such
			// as () => a + b.
			var memberExpression = (MemberExpression)expression.Body;
			return memberExpression.Member.Name;
		}
		public static string[] GetStaticTypes()
		{

			string nspace = "IAPSystem.IapTypes";
			var types = Assembly.GetExecutingAssembly().GetTypes().Where(t =>
				t.IsClass && t.Namespace == nspace
			);
			var ts = types as IList<Type> ?? types.ToList();
			// Abstract plus sealed is how C# static classes appear through reflection.
			var abstractSealed = ts.ToList().Where(type => type.IsAbstract && type.IsSealed).ToList();
			var fields = abstractSealed.SelectMany(type => type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy));
			// Each public static field is cast to IapType, so a field of any other type throws.
			var iapItem = fields.Select(field => (IapTypes.IapType)field.GetValue(null));
			var names = iapItem.Select(iapvalue => iapvalue.IapName);
			return names.ToArray();
		}

		public static IIapBonus GetBonusItem(this IIapItem item)
		{
			var iapBonusItem = item as IIapBonus;
			return iapBonusItem;
		}

		private static IapItem TryAddSubSidIapItem(IIapItem iitem, IapItem iapItem)
		{
			var iapSubItem = iitem as IIapSubItem;
			if (iapSubItem == null)
			{
				return iapItem;
			}

			iapItem.ActionSubId = iapSubItem.GetSubSid();
			return iapItem;
		}

		public static IapItem CreateIapItem(this IIapItem iitem)
		{
			var iapItem = new IapItem
			{
				CurType = iitem.GetIapType(),
				Path = iitem.GetPath(),
				ActionId = iitem.GetSid()
			};

			iapItem = TryAddSubSidIapItem(iitem, iapItem);
			return iapItem;
		}

		public static string GetTypeForStatistics(this string actionName)
		{
			// With at least three dots the greedy match removes everything through the last dot,
			// so "a.b.c.coins_us" becomes "coins_us", and the second step removes through the last
			// underscore, leaving "us"; with fewer dots the first step changes nothing.
			var pattern = @"(.*\.){3}";
			var withoutPrefix = Regex.Replace(actionName, pattern, string.Empty);
			var lastPartPattern = @".*_";
			var withoutCountry = Regex.Replace(withoutPrefix, lastPartPattern, string.Empty);

			return withoutCountry;
		}
	}
}
