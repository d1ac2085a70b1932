/*
 * Event data holding the products selected at a change; the constructor keeps the given sequence
 * reference unchanged.
 */
using CALLAREL.DataModel.Entities;
using System;
using System.Collections.Generic;

namespace CALLAREL.Wpf.Controls
{
	public class SelectedProductsChangedEventArgs : EventArgs
	{
		public IEnumerable<EProductBase> SelectedProducts { get; set; }
		public SelectedProductsChangedEventArgs(IEnumerable<EProductBase> selectedProducts)
		{ 
			SelectedProducts = selectedProducts;
		}
	}
}
