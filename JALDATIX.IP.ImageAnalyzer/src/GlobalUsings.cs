// 006's analyses share the image helpers of 021.
global using Util = global::ImageAnalyzer.Util;
