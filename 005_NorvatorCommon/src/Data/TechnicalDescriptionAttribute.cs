/*
 * An attribute that holds one description string, set by its constructor and read through
 * Description.
 */
using System;
using System.Windows.Forms;

namespace Norvator.Common.Data
{
  public class TechnicalDescriptionAttribute : Attribute
  {
    public string Description { get; private set; }
    public TechnicalDescriptionAttribute( string description )
    {
      this.Description = description;
    }
  }
}
