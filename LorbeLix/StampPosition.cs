/*
 * Six stamp placements, three along the top and three along the bottom, numbered 0 to 5.
 */
using System.Security.Cryptography;

using iTextSharp.text;
using iTextSharp.text.pdf;
using Org.BouncyCastle.X509.Store;
using Org.BouncyCastle.X509;

namespace LorbeLix
{
    public enum StampPosition {
        StampTop1    = 0,
        StampTop2    = 1,
        StampTop3    = 2,
        StampBottom1 = 3,
        StampBottom2 = 4,
        StampBottom3 = 5,
    }
}
