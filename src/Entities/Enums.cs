/*
 * Holds three enums nested in one class; each sets its first member to 1, so the default value 0
 * names no member.
 */
using System;

namespace Core.Entities
{
    public class Enums
    {
        public enum Page
        {
            Index=1,
            AboutUs,
            Brands,
            News,
            Awards,
            Gallery,
            Inquire,
            /// <summary>
            /// Footer counts on from Index=1 and gets 8.
            /// </summary>
            Footer
        }
        public enum MediaType
        {
            Image=1,
            Video
        }
        public enum BrandSection
        {
            OurBrands=1,
            UnderOurCare,
            JointVenture,
            UpcomingConcepts
        }
    }
}
