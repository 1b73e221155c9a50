using System;
using FendaVia.Em2s;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Lordetro.Em2s.Configuration.Services;
using System.Diagnostics.CodeAnalysis;

namespace Lordetro.Em2s.Application.Entities;
/// <summary>
/// Representing extensions methods for <see cref="IApplicationBuilder"/>.
/// </summary>
[ExcludeFromCodeCoverage]
public static class BaseEntitiesModuleExtensions
{
	/// <summary>
	/// Registers icon for specific entity type.
	/// </summary>
	public static IApplicationBuilder RegisterIconCssClass(this IApplicationBuilder builder, Type entityType, string cssClass)
	{
		// The builder is checked before ApplicationServices is read from it.
		ValidationHelper.IsNotNull(builder, nameof(builder));
		// GetRequiredService throws if no icon container is registered. Only the container decides
		// what happens when a type is registered twice.
		builder.ApplicationServices.GetRequiredService<IEntitiesIconCssClassContainer>().RegisterIconCssClass(entityType, cssClass);
		return builder;
	}
	/// <summary>
	/// Registers icon for specific entity type.
	/// </summary>
	public static IApplicationBuilder RegisterIconCssClass<T>(this IApplicationBuilder builder, string cssClass)
	{
		// Forwards to the Type overload, so both overloads follow the same registration rules.
		return RegisterIconCssClass(builder, typeof(T), cssClass);
	}
}
