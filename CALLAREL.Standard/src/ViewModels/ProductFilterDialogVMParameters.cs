/*
 * Carries data into and out of a product filter dialog: the constructor takes the filter to edit
 * plus optional brand and category lists, and ResultFilter holds the outcome.
 */
using System.Collections.Generic;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Filters;

namespace CALLAREL.Standard.ViewModels;

public class ProductFilterDialogVMParameters
{
  public ProductFilterDialogVMParameters( EProductBaseFilter filter, IEnumerable<EBrandBase>? brands = null, IEnumerable<ProductCategory>? categories = null )
  {
    FilterForEdit = filter;
    Brands = brands;
    Categories = categories;
  }

  public EProductBaseFilter FilterForEdit { get; set; }

  public IEnumerable<EBrandBase>? Brands { get; set; }

  public IEnumerable<ProductCategory>? Categories { get; set; }

  /// <summary>
  /// The constructor leaves this unset, so it keeps its type's default until assigned.
  /// </summary>
  public EProductBaseFilter ResultFilter { get; set; }
}
