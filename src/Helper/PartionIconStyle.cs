/*
 * Builds a fixed catalogue of icon-set styles as a list. Each entry pairs an Index with a display
 * Name and the number of icons the set uses. The constructor fills eighteen entries grouped by
 * icon count (three, four, then five), so for i from 0 to 17, this[i].Index equals i.
 */
using System;
using System.Collections.Generic;

namespace PrileVex.AM.Rule.Helper
{
    /// <summary>
    /// 图标集样式类
    /// </summary>
    public class PartionIconStyleDictionary : List<PartionIconStyle>
    {
        /// <summary>
        /// Entries are added in Index order. Inserting one mid-list would shift the later entries
        /// so their Index no longer matches their list position.
        /// </summary>
        public PartionIconStyleDictionary()
        {
            //3个图标样式
            this.Add(new PartionIconStyle { Index = 0, Name = "三色交通灯(有边框)", IconCount = 3 });
            this.Add(new PartionIconStyle { Index = 1, Name = "三向箭头(彩色)", IconCount = 3 });
            this.Add(new PartionIconStyle { Index = 2, Name = "三向箭头(灰色)", IconCount = 3 });
            this.Add(new PartionIconStyle { Index = 3, Name = "三色旗", IconCount = 3 });
            this.Add(new PartionIconStyle { Index = 4, Name = "三色交通灯(无边框)", IconCount = 3 });
            this.Add(new PartionIconStyle { Index = 5, Name = "三色交通灯(有边框)", IconCount = 3 });
            this.Add(new PartionIconStyle { Index = 6, Name = "三标志", IconCount = 3 });
            this.Add(new PartionIconStyle { Index = 7, Name = "三个符号(有圆圈)", IconCount = 3 });
            this.Add(new PartionIconStyle { Index = 8, Name = "三个符号(无圆圈)", IconCount = 3 });

            //4个图标样式
            this.Add(new PartionIconStyle { Index = 9, Name = "四向箭头(彩色)", IconCount = 4 });
            this.Add(new PartionIconStyle { Index = 10, Name = "四向箭头(灰色)", IconCount = 4 });
            this.Add(new PartionIconStyle { Index = 11, Name = "红－黑渐变", IconCount = 4 });
            this.Add(new PartionIconStyle { Index = 12, Name = "四等级", IconCount = 4 });
            this.Add(new PartionIconStyle { Index = 13, Name = "四色交通灯", IconCount = 4 });

            //5个图标样式
            this.Add(new PartionIconStyle { Index = 14, Name = "五向箭头(彩色)", IconCount = 5 });
            this.Add(new PartionIconStyle { Index = 15, Name = "五向箭头(灰色)", IconCount = 5 });
            this.Add(new PartionIconStyle { Index = 16, Name = "五等级", IconCount = 5 });
            this.Add(new PartionIconStyle { Index = 17, Name = "五象限图", IconCount = 5 });

        }
    }

    /// <summary>
    /// The properties are freely settable with no validation, so each value is whatever the object
    /// initializer supplies.
    /// </summary>
    public class PartionIconStyle
    {
        public int Index { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The constructor uses only the values 3, 4 and 5 here.
        /// </summary>
        public int IconCount { get; set; }
    }
}
