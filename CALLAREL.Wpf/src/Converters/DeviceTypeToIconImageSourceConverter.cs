#region Using

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Helpers;

#endregion

namespace CALLAREL.Wpf.Converters
{
    /// <summary>
    /// <c>DeviceTypeToIconImageSourceConverter</c> 是 <c>CALLARELDeviceType</c> 到对应图标文件地址转换器
    /// </summary>
    public sealed class DeviceTypeToIconImageSourceConverter : IValueConverter
    {
        #region Public - Methods

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a CALLARELDeviceType maps to an image; any other value, including null, gives
            // null, so the binding shows no picture.
            if (value is CALLARELDeviceType type)
            {
                // Each type maps to its own image URI constant. Types without an entry fall to the
                // default arm and also return null, so a new device type needs its own line here
                // to get a picture.
                var uri = type switch
                {
                    CALLARELDeviceType.Visioscope => GlobalConstant.URI_Image_Visioscope_New
                    ,
                    CALLARELDeviceType.Visiopor => GlobalConstant.URI_Image_Visiopor,
                    CALLARELDeviceType.Visioface => GlobalConstant.URI_Image_VisioFaceNew_New,
                    _ => null
                };
                return uri;
            }
            return null;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
