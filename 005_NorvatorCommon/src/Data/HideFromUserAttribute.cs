/*
 * Marker attribute for fields that carries no data; only its presence matters.
 */
namespace Norvator.Common.Data
{
    using System;

    [AttributeUsage(AttributeTargets.Field)]
    public class HideFromUserAttribute : Attribute {
        public HideFromUserAttribute() {
        }
    }
}
