/*
 * Serves six short strings from a byte table that the static constructor transforms in place once.
 * Each getter decodes its slot's bytes as UTF-8 on first use and caches the result, so later calls
 * return the stored string.
 */
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;

namespace App.Localization {
  [StructLayout( LayoutKind.Auto, CharSet = CharSet.Auto )]
  internal class StringTable  {
    
       internal static byte[] encodedData;
       
       internal static string[] stringCache;
       
       public static string GetStringSlot0( ) {
        return ((string) StringTable.stringCache[ 0 ]) ?? ( StringTable.DecodeString( 0, 0, 1 ) );
      }
      
      public static string GetStringSlot1( ) {
        return ((string) StringTable.stringCache[ 1 ]) ?? ( StringTable.DecodeString( 1, 1, 1 ) );
      }
      
      public static string GetStringSlot2( ) {
        return ((string) StringTable.stringCache[ 2 ]) ?? ( StringTable.DecodeString( 2, 2, 1 ) );
      }
      
      public static string GetStringSlot3( ) {
        return ((string) StringTable.stringCache[ 3 ]) ?? ( StringTable.DecodeString( 3, 3, 1 ) );
      }
      
      public static string GetStringSlot4( ) {
        return ((string) StringTable.stringCache[ 4 ]) ?? ( StringTable.DecodeString( 4, 4, 1 ) );
      }
      
      public static string GetStringSlot5( ) {
        return ((string) StringTable.stringCache[ 5 ]) ?? ( StringTable.DecodeString( 5, 5, 1 ) );
      }
      
      /// <summary>
      /// The offset and length index straight into encodedData. Writing into stringCache before
      /// returning is what lets later getter calls skip decoding.
      /// </summary>
      private static string DecodeString( int slot, int offset, int length ) {
        string s = Encoding.UTF8.GetString( StringTable.encodedData, offset, length );
        StringTable.stringCache[ slot ] = s;
        return s;
      }
      
      static StringTable(  ) {
        // Each of the six getters has one slot here. A slot stays null until it is decoded, and
        // the getters read null as not yet decoded.
        StringTable.stringCache = new string[ 6 ];
        StringTable.encodedData = new byte[ ] {
              ((byte) 216),
              ((byte) 204),
              ((byte) 202),
              ((byte) 193),
              ((byte) 221),
              ((byte) 217)};
        for (int g = 0; g < StringTable.encodedData.Length; g++) {
          // Each byte is XORed with its index, then with 170. For example, a stored 0 at index 1
          // becomes 1 ^ 170 = 171.
          StringTable.encodedData[ g ] = ((byte) ((byte) (((byte) (StringTable.encodedData[ g ] ^ g)) ^ 170)) );
        }
      }
  }
}
