/*
 * Builds a fixed, ordered catalogue of icon-set styles, each pairing a numeric Index with a
 * display name and the number of icons in the set. It is a list rather than a keyed map, so
 * entries are found by position or by scanning, and every new instance starts with the same
 * eighteen entries.
 */
using System;
using System.Collections.Generic;

namespace PrileVex.AM.Rule.Helper
{
    public class PartitionIconStyleDictionary : List<PartitionIconStyle>
    {
        public PartitionIconStyleDictionary()
        {
            // Each Index equals the entry's position in the list, so this[i].Index == i; adding
            // entries out of order would break that match.
            this.Add(new PartitionIconStyle { Index = 0, Name = "三色交通灯(有边框)", IconCount = 3 });
            this.Add(new PartitionIconStyle { Index = 1, Name = "三向箭头(彩色)", IconCount = 3 });
            this.Add(new PartitionIconStyle { Index = 2, Name = "三向箭头(灰色)", IconCount = 3 });
            this.Add(new PartitionIconStyle { Index = 3, Name = "三色旗", IconCount = 3 });
            this.Add(new PartitionIconStyle { Index = 4, Name = "三色交通灯(无边框)", IconCount = 3 });
            this.Add(new PartitionIconStyle { Index = 5, Name = "三色交通灯(有边框)", IconCount = 3 });
            this.Add(new PartitionIconStyle { Index = 6, Name = "三标志", IconCount = 3 });
            this.Add(new PartitionIconStyle { Index = 7, Name = "三个符号(有圆圈)", IconCount = 3 });
            this.Add(new PartitionIconStyle { Index = 8, Name = "三个符号(无圆圈)", IconCount = 3 });
            // Entries 0–8 hold three icons each, and from here through 13 each holds four.
            this.Add(new PartitionIconStyle { Index = 9, Name = "四向箭头(彩色)", IconCount = 4 });
            this.Add(new PartitionIconStyle { Index = 10, Name = "四向箭头(灰色)", IconCount = 4 });
            this.Add(new PartitionIconStyle { Index = 11, Name = "红－黑渐变", IconCount = 4 });
            this.Add(new PartitionIconStyle { Index = 12, Name = "四等级", IconCount = 4 });
            this.Add(new PartitionIconStyle { Index = 13, Name = "四色交通灯", IconCount = 4 });
            // The last four entries, 14–17, hold five icons each.
            this.Add(new PartitionIconStyle { Index = 14, Name = "五向箭头(彩色)", IconCount = 5 });
            this.Add(new PartitionIconStyle { Index = 15, Name = "五向箭头(灰色)", IconCount = 5 });
            this.Add(new PartitionIconStyle { Index = 16, Name = "五等级", IconCount = 5 });
            this.Add(new PartitionIconStyle { Index = 17, Name = "五象限图", IconCount = 5 });
            
        }

    }
}
