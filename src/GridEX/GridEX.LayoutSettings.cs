/*
 * Copies grid settings between the control's fields and a JanusLayoutReader or JanusLayoutWriter.
 * b restores the predefined format styles and the appearance properties. c puts back the filter
 * row cell values that g saved. h saves the predefined styles followed by behaviour settings. b
 * and h both take their key–style pairs from PredefinedStyles, so they walk the same keys in the
 * same order. Each GetPropertyValue read passes a fallback value, while h writes a setting only
 * when it differs from the constant it is compared with.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Security.Permissions;
using Janus.Windows.GridEX.Design;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.GridEX.Internal;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
namespace Janus.Windows.GridEX
{
    public partial class GridEX : ScrollableBase, ISupportInitialize, IFormatStyleOwner, IJanusXmlLayoutsSupport, IJanusControl, ITextBoxOwner
    {
        /// <summary>
        /// Restores appearance settings from the reader. Each GetPropertyValue result is unboxed or
        /// cast directly to the type passed in, so a stored value of another type makes the cast
        /// throw. The order of assignments is the order shown; the visual style is applied near the
        /// end, after the colours, border and font.
        /// </summary>
        void b(JanusLayoutReader reader)
        {
            // PredefinedStyles returns a flat array of alternating key and style. With 18 pairs it
            // has 36 elements, so the loop visits i = 0, 2, … 34. Each step casts the even slot to
            // string and the odd slot to GridEXFormatStyle.
            object[] styles = this.PredefinedStyles();
            for (int i = 0; i < styles.Length; i += 2)
                this.a(reader, (string)styles[i], (GridEXFormatStyle)styles[i + 1]);
            // The fourth argument of every GetPropertyValue call here is the fallback handed to
            // the reader. In this call it is GroupRowVisualStyle.Standard.
            cpn = (GroupRowVisualStyle)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001D(5/*\u00085-\u000C3)/;6\t.#6?"), typeof(GroupRowVisualStyle), (object)Janus.Windows.GridEX.GroupRowVisualStyle.Standard); 
            // Runs right after the group row visual style is assigned and before the remaining
            // properties are read.
            InvalidateRecords(); 
            // Unlike the assignments around it, this fills the existing watermarkImage object from
            // the reader rather than replacing the field.
            reader.DeserializeObject(bk.a("\r;.?(7;(1\u00137;=?"), watermarkImage); 
            cju = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001B6.?(4;.34=\u0019565()"), typeof(bool), (object)false); 
            BackgroundImage = (System.Drawing.Image)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0018;91=(5/4>\u00137;=?"), typeof(System.Drawing.Image), null); 
            cjt = (BackgroundImageDrawMode)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0018;91=(5/4>\u00137;=?\u001E(;-\u00175>?"), typeof(BackgroundImageDrawMode), (object)Janus.Windows.GridEX.BackgroundImageDrawMode.Center); 
            // The fallback for the default alpha level is the alphaEmpty field's value, not a
            // literal.
            defaultAlphaLevel = (int)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001E?<;/6.\u001B6*2;\u0016?,?6"), typeof(int), (object)alphaEmpty); 
            defaultAlphaMode = (AlphaMode)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001E?<;/6.\u001B6*2;\u00175>?"), typeof(AlphaMode), (object)AlphaMode.Opaque); 
            defaultBackColorAlphaMode = (AlphaMode)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001E?<;/6.\u0018;91\u0019565(\u001B6*2;\u00175>?"), typeof(AlphaMode), (object)AlphaMode.Empty); 
            defaultForeColorAlphaMode = (AlphaMode)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001E?<;/6.\u001C5(?\u0019565(\u001B6*2;\u00175>?"), typeof(AlphaMode), (object)AlphaMode.Empty); 
            ckx = (float)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001E?<;/6.\u00186?4>"), typeof(float), (object)0f); 
            cla = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001C6;.\u00185(>?()\u00134\u0012?;>?()"), typeof(bool), (object)true); 
            ckl = (System.Drawing.Color)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001D(3>\u001634?\u0019565("), typeof(System.Drawing.Color), (object)System.Drawing.SystemColors.ControlDark); 
            ckn = (GridLineStyle)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001D(3>\u001634?\t.#6?"), typeof(GridLineStyle), (object)Janus.Windows.GridEX.GridLineStyle.SmallDots); 
            cil = (System.Drawing.Color)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u000E(??\u001634?\u0019565("), typeof(System.Drawing.Color), (object)System.Drawing.SystemColors.ControlDark); 
            cky = (System.Drawing.Color)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u00186?4>\u0019565("), typeof(System.Drawing.Color), (object)System.Drawing.SystemColors.Window); 
            // Assigned through the BorderStyle property rather than a field, so any logic in that
            // property's setter runs during restore.
            this.BorderStyle = (BorderStyle)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u00185(>?(\t.#6?"), typeof(BorderStyle), (object)Janus.Windows.GridEX.BorderStyle.SunkenLight3D); 
            ThemedAreas = (ThemedArea)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u000E2?7?>\u001B(?;)"), typeof(ThemedArea), (object)ThemedArea.All); 
            FlatBorderColor = (System.Drawing.Color)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001C6;.\u00185(>?(\u0019565("), typeof(System.Drawing.Color), (object)System.Drawing.SystemColors.WindowFrame); 
            BackColor = (System.Drawing.Color)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0018;91\u0019565("), typeof(System.Drawing.Color), (object)System.Drawing.SystemColors.Window); 
            // The font fallback starts as the Windows Forms default font. If c() returns a
            // non-null object, its Font is used instead, so the grid's stored-font default follows
            // that object when one exists.
            Font font = System.Windows.Forms.Control.DefaultFont; 
            if (c() != null) 
            { 
                font = c().Font; 
            } 
            Font = (System.Drawing.Font)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001C54."), typeof(System.Drawing.Font), font); 
            // Reset runs before DeserializeObject, so axc starts from its reset state each time a
            // layout is loaded and only then receives the reader's values.
            axc.Reset();
            reader.DeserializeObject(bk.a("\u001954.(56\t.#6?"), axc);
            clc = (bool)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u0012;)\u001F>3.5()\u001954.(56\t.#6?"), typeof(bool), (object)false); 
            // Same reset-then-deserialize order as for axc, applied to editorsControlStyle.
            editorsControlStyle.Reset();
            reader.DeserializeObject(bk.a("\u001F>3.5()\u001954.(56\t.#6?"), editorsControlStyle); 
            // The indexer is used only as a presence test. When the key is missing, VisualStyle is
            // left as it is instead of being set to the Standard fallback that GetPropertyValue
            // would otherwise supply.
            PropertyValue prop = reader[bk.a("\u000C3)/;6\t.#6?")];
            if (prop != null) 
            { 
                this.VisualStyle = (VisualStyle)JanusLayoutReader.GetPropertyValue(reader, bk.a("\u000C3)/;6\t.#6?"), typeof(VisualStyle), (object)Janus.Windows.GridEX.VisualStyle.Standard); 
            } 
            // The same lookup decides how VisualStyleAreas is restored. If the key is present, the
            // stored property fills the existing object. If it is absent, gsv() is called on it
            // instead.
            prop = reader[bk.a("\u000C3)/;6\t.#6?\u001B(?;)")]; 
            if (prop != null) 
            { 
                prop.DeserializeObject(VisualStyleAreas); 
            } 
            else 
            { 
                VisualStyleAreas.gsv(); 
            } 
        } 
                

        /// <summary>
        /// Puts back filter row cell values written by g. It does nothing unless both rootTable and
        /// filterRow are set.
        /// </summary>
        void c(JanusLayoutReader reader)
        {
            if (this.rootTable != null && filterRow != null)
            {
                // num is both the cell position in filterRow.Cells and the numeric suffix of the
                // key. For num = 2 the key is the bk.a string followed by "2".
                int num = 0;
                object obj;
                while (num < filterRow.Cells.Count)
                {
                    // Values are always read as strings with a null fallback. A cell with no entry
                    // yields null and is left untouched.
                    obj = JanusLayoutReader.GetPropertyValue(reader, bk.a("\u001C36.?(\u0019?66") + num, typeof(string), (object)null);
                    if (obj != null)
                    {
                        // The stored text is converted to the column's Type only when the column
                        // has a Type and its CompareTarget equals ColumnCompareTarget.Value; the
                        // two enums are compared by numeric value. In every other case the raw
                        // string is passed to ChangeValue.
                        if (filterRow.Cells[num].Column.Type != null && (int)filterRow.Cells[num].Column.CompareTarget == (int)ColumnCompareTarget.Value)
                        {
                            obj = PropertyValue.ConvertValue((string)obj, filterRow.Cells[num].Column.Type);
                        }
                        filterRow.Cells[num].ChangeValue(obj);
                        // cjy is set to false after any stored value is applied. If no cell has a
                        // stored value, cjy keeps whatever it held before.
                        this.cjy = false;
                    }
                    num++;
                    continue;
                }
            }
        }

        /// <summary>
        /// Writes one entry per filter cell that has a value, keyed by the same bk.a string plus
        /// the column's Index. c reads each entry back under the cell's position in Cells, so the
        /// two line up when that position equals the column Index.
        /// </summary>
        void g(JanusLayoutWriter writer)
        {
            if (rootTable != null && filterRow != null)
            {
                foreach (GridEXCell item in filterRow.Cells)
                {
                    // A cell is written only when its Value is non-null and its Text is non-empty.
                    // A cell whose value displays as empty text is not saved, and c leaves it
                    // unchanged on reload.
                    if (item.Value != null && item.Text.Length > 0)
                    {
                        // The value is passed as the cell's object Value, while c always reads the
                        // entry back as a string and converts it only for columns that compare by
                        // value.
                        writer.AddValue(bk.a("\u001C36.?(\u0019?66") + item.Column.Index, item.Value);
                    }
                }
            }
        }
        /// <summary>
        /// The predefined styles, each after the layout key b() reads it from and h() writes it under.
        /// </summary>
        private object[] PredefinedStyles()
        {
            return new object[]
            {
                bk.a("\u000E;86?\u0012?;>?(\u001C5(7;.\t.#6?"), groupByBoxInfoFormatStyle,
                bk.a("\u00085-\r3.2\u001F((5()\u001C5(7;.\t.#6?"), rowWithErrorsFormatStyle,
                bk.a("\u0016341\u001C5(7;.\t.#6?"), linkFormatStyle,
                bk.a("\u001B6.?(4;.34=\u00085-\u001C5(7;.\t.#6?"), totalRowFormatStyle,
                bk.a("\u0019;(>\u0019;*.354\u001C5(7;.\t.#6?"), groupByBoxFormatStyle,
                bk.a("\u0019;(>\u001956/74\u0012?;>?(\u001C5(7;.\t.#6?"), alternatingRowFormatStyle,
                bk.a("\u001C36.?(\u00085-\u001C5(7;.\t.#6?"), tableHeaderFormatStyle,
                bk.a("\u001D(5/*\u0018#\u00185\"\u001C5(7;.\t.#6?"), groupTotalRowFormatStyle,
                bk.a("\u001D(5/*\u0018#\u00185\"\u00134<5\u001C5(7;.\t.#6?"), groupRowFormatStyle,
                bk.a("\u001D(5/*\u00085-\u001C5(7;.\t.#6?"), cardCaptionFormatStyle,
                bk.a("\u001D(5/*\u000E5.;6\u00085-\u001C5(7;.\t.#6?"), cardColumnHeaderFormatStyle,
                bk.a("\u0012?;>?(\u001C5(7;.\t.#6?"), headerFormatStyle,
                bk.a("\n(?,3?-\u00085-\u001C5(7;.\t.#6?"), previewRowFormatStyle,
                bk.a("\u00085-\u001C5(7;.\t.#6?"), rowFormatStyle,
                bk.a("\t?6?9.?>\u001C5(7;.\t.#6?"), selectedFormatStyle,
                bk.a("\t?6?9.?>\u00134;9.3,?\u001C5(7;.\t.#6?"), selectedInactiveFormatStyle,
                bk.a("\u000E5.;6\u00085-\u001C5(7;.\t.#6?"), filterRowFormatStyle,
                bk.a("\u001C59/)\u0019?66\u001C5(7;.\t.#6?"), focusCellFormatStyle,
            };
        }

        /// <summary>
        /// Saves the predefined styles and then each behaviour setting under its own key, one
        /// AddValue per setting. Every setting after the styles is written only when it differs
        /// from a fixed default, so a grid left at those defaults adds no entries beyond the
        /// styles.
        /// </summary>
        void h(JanusLayoutWriter writer)
        {
            // Uses the same pair array and stride as b, so styles are written in the order b reads
            // them.
            object[] styles = this.PredefinedStyles();
            for (int i = 0; i < styles.Length; i += 2)
                writer.AddValue((string)styles[i], styles[i + 1]);
            if (cpk != Janus.Windows.GridEX.InvalidValueAction.DiscardChanges)
            {
                writer.AddValue(bk.a("\u00134,;63>\u000C;6/?\u001B9.354"), (object)cpk);
            }
            // Boolean settings whose default is true are written only when false. The value stored
            // is then always false, and the same pattern repeats for the other negated checks
            // below.
            if (!cpi)
            {
                writer.AddValue(bk.a("\t25-\u001F((5()"), (object)cpi);  
            }
            // default(UpdateMode) is the enum's zero value. An enum field left at its first,
            // zero-valued member writes nothing, and the same holds for the other default(...)
            // checks below.
            if (updateMode != default(UpdateMode))
            {
                writer.AddValue(bk.a("\u000F*>;.?\u00175>?"), (object)updateMode);  
            }
            if (cpd != default(IncrementalSearchMode))
            {
                writer.AddValue(bk.a("\u001349(?7?4.;6\t?;(92\u00175>?"), (object)cpd); 
            }
            if (cke != InheritableBoolean.False)
            {
                writer.AddValue(bk.a("\u001B665-\u001B>>\u0014?-"), (object)cke); 
            }
            if (!AllowCardSizing) 
            { 
                writer.AddValue(bk.a("\u001B665-\u0019;(>\t3 34="), (object)cjo);  
            } 
            if (!ckv) 
            { 
                writer.AddValue(bk.a("\u001B665-\u001956/74\u001E(;="), (object)ckv);  
            }
            if (ckg != InheritableBoolean.False) 
            { 
                writer.AddValue(bk.a("\u001B665-\u001E?6?.?"), (object)ckg);  
            } 
            if (ckh != InheritableBoolean.True) 
            { 
                writer.AddValue(bk.a("\u001B665-\u001F>3."), (object)ckh);  
            } 
            if (ckd != InheritableBoolean.False) 
            { 
                writer.AddValue(bk.a("\u001B665-\u0008?75,?\u001956/74)"), (object)ckd);  
            }
            // Boolean settings whose default is false are written only when true, so the stored
            // value is always true.
            if (cjg) 
            { 
                writer.AddValue(bk.a("\u001B/.5\u001F>3."), (object)cjg);  
            }
            if (!cjn) 
            { 
                writer.AddValue(bk.a("\u001B/.57;.39\t5(."), (object)cjn);  
            } 
            if (cjj != string.Empty) 
            { 
                writer.AddValue(bk.a("\u0019;(>\u0019;*.354\n(?<3\""), (object)cjj);  
            } 
            if (!cjl) 
            { 
                writer.AddValue(bk.a("\u0019;(>\u00185(>?()"), (object)cjl);  
            } 
            if (!cjr) 
            { 
                writer.AddValue(bk.a("\u0019;(>\u0012?;>?()"), (object)cjr);  
            } 
            // Numeric settings are compared with literal defaults: card spacing 12 here, then 250,
            // 16, 18 and 4 further down. A card spacing of 12 is omitted, while 10 is written as
            // 10.
            if (cardSpacing != 12) 
            { 
                writer.AddValue(bk.a("\u0019;(>\t*;934="), (object)cardSpacing);  
            } 
            if (cji != 250) 
            { 
                writer.AddValue(bk.a("\u0019;(>\r3>.2"), (object)cji);  
            } 
            if (cellToolTip != Janus.Windows.GridEX.CellToolTip.UseCellToolTipText) 
            { 
                writer.AddValue(bk.a(""), (object)cellToolTip);  
            } 
            if (cpb != bk.a("")) 
            { 
                writer.AddValue(bk.a(""), (object)cpb);  
            }
            if (ckb) 
            { 
                writer.AddValue(bk.a("\u001956/74\u001B/.5\u0008?)3 ?"), (object)ckb);  
            } 
            // InheritableBoolean settings each have their own default, True for some and False for
            // others. A value is written only when it differs from that setting's default.
            if (cki != InheritableBoolean.True)
            { 
                writer.AddValue(bk.a("\u001956/74\u0012?;>?()"), (object)cki);  
            } 
            if (ckj != InheritableBoolean.True) 
            { 
                writer.AddValue(bk.a("\u001956/74\t?.\u0012?;>?()"), (object)ckj);  
            } 
            if (!ckt) 
            { 
                writer.AddValue(bk.a("\u001954.34/5/)\t9(566"), (object)ckt);  
            }
            if (cku) 
            { 
                writer.AddValue(bk.a("\u001F7*.#\u00085-)"), (object)cku);  
            }
            if (!cjc) 
            { 
                writer.AddValue(bk.a("\u001F,?4.\u001F((5(\u0012;4>634="), (object)cjc);  
            }
            if (!cjq) 
            { 
                writer.AddValue(bk.a("\u001F\"*;4>;86?\u0019;(>)"), (object)cjq);  
            }
            if (ckw != InheritableBoolean.True) 
            { 
                writer.AddValue(bk.a("\u001F\"*;4>;86?\u001D(5/*)"), (object)ckw);  
            } 
            if (filterMode != default(FilterMode))
            { 
                writer.AddValue(bk.a("\u001C36.?(\u00175>?"), (object)filterMode);  
            }
            if (clk != bk.a(""))
            { 
                writer.AddValue(bk.a("\u001C36.?(\u00085-\u00134<5\u000E?\"."), (object)clk);  
            } 
            if (ckz != default(FocusStyle)) 
            { 
                writer.AddValue(bk.a("\u001C59/)\t.#6?"), (object)ckz);  
            } 
            // cpl is written only when it is non-zero.
            if (cpl != 0) 
            { 
                writer.AddValue(bk.a("\u001C(5 ?4\u001956/74)"), (object)cpl);  
            }
            if (ckm != Janus.Windows.GridEX.GridLines.Both) 
            { 
                writer.AddValue(bk.a("\u001D(3>\u001634?)"), (object)ckm);  
            }
            if (!cie) 
            { 
                writer.AddValue(bk.a("\u001D(5/*\u0018#\u00185\"\u000C3)386?"), (object)cie);  
            } 
            if (cig != 16) 
            { 
                writer.AddValue(bk.a("\u001D(5/*\u00134>?4."), (object)cig);  
            }
            if (cks != Janus.Windows.GridEX.GroupMode.Expanded) 
            { 
                writer.AddValue(bk.a("\u001D(5/*\u00175>?"), (object)cks);  
            } 
            if (cko != Janus.Windows.GridEX.GroupTotals.Never) 
            { 
                writer.AddValue(bk.a("\u001D(5/*\u000E5.;6)"), (object)cko);  
            }
            if (ckc != InheritableBoolean.False) 
            { 
                writer.AddValue(bk.a("\u00123>?\u001956/74)\r2?4\u001D(5/*?>"), (object)ckc);  
            } 
            if (cjs != default(HideSelection)) 
            { 
                writer.AddValue(bk.a("\u00123>?\t?6?9.354"), (object)cjs);  
            }
            if (cio) 
            { 
                writer.AddValue(bk.a("\u00123?(;(9239;6"), (object)cio);  
            } 
            if (cif != 18) 
            { 
                writer.AddValue(bk.a("\u00134>?4."), (object)cif);  
            } 
            if (ckp != Janus.Windows.GridEX.NewRowPosition.TopRow) 
            { 
                writer.AddValue(bk.a("\u0014?-\u00085-\n5)3.354"), (object)ckp);  
            } 
            if (ckq != InheritableBoolean.True) 
            { 
                writer.AddValue(bk.a("\u0008?*?;.\u0012?;>?()"), (object)ckq);  
            } 
            if (ckf != InheritableBoolean.False) 
            { 
                writer.AddValue(bk.a("\u00085-\u0012?;>?()"), (object)ckf);  
            }
            if (selectionMode != default(SelectionMode)) 
            { 
                writer.AddValue(bk.a("\t?6?9.354\u00175>?"), (object)selectionMode);  
            } 
            if (!cjm) 
            { 
                writer.AddValue(bk.a("\t25-\u001F7*.#\u001C3?6>)"), (object)cjm);  
            }
            if (cjv != 4) 
            { 
                writer.AddValue(bk.a("\u000E;86?\t*;934="), (object)cjv);  
            } 
            if (ckr != InheritableBoolean.False) 
            { 
                writer.AddValue(bk.a("\u000E5.;6\u00085-"), (object)ckr);  
            }
            if (!cik) 
            { 
                writer.AddValue(bk.a("\u000E(??\u001634?)"), (object)cik);  
            }
            if (view != default(View)) 
            { 
                writer.AddValue(bk.a("\u000C3?-"), (object)view);  
            }
            if (RecordNavigator) 
            { 
                writer.AddValue(bk.a("\u0008?95(>\u0014;,3=;.5("), (object)RecordNavigator);  
            } 
            // Read through the ScrollBars property rather than a field, and written only when it
            // is not Automatic.
            if (this.ScrollBars != Janus.Windows.GridEX.ScrollBars.Automatic) 
            { 
                writer.AddValue(bk.a("\t9(566\u0018;()"), (object)this.ScrollBars);  
            } 
            if (cle != default(TabKeyBehavior)) 
            { 
                writer.AddValue(bk.a("\u000E;8\u0011?#\u0018?2;,35("), (object)cle);  
            } 
            if (clf != default(EnterKeyBehavior)) 
            { 
                writer.AddValue(bk.a("\u001F4.?(\u0011?#\u0018?2;,35("), (object)clf);  
            } 
            if (!clg) 
            { 
                writer.AddValue(bk.a("\u001B99?*.)\u001F)9;*?"), (object)clg);  
            } 
            if (clh != Janus.Windows.GridEX.ImageSource.ExternalImageList) 
            { 
                writer.AddValue(bk.a("\u00137;=?\t5/(9?"), (object)clh);  
            } 
            if (cll != InheritableBoolean.False) 
            { 
                writer.AddValue(bk.a("\u000E;86?\u0012?;>?()"), (object)cll);  
            } 
            if (!coz) 
            { 
                writer.AddValue(bk.a("\u000F*>;.?\u00154\u0016?;,?"), (object)coz);  
            } 
            if (cpa) 
            { 
                writer.AddValue(bk.a("\u001E?6;#\u001F>3.354\u00154\u00196391"), (object)cpa);  
            } 
            if (cellSelectionMode != default(CellSelectionMode)) 
            { 
                writer.AddValue(bk.a("\u0019?66\t?6?9.354\u00175>?"), (object)cellSelectionMode);  
            }
            if (builtInTexts.gsw())   
            { 
                writer.AddValue(bk.a(""), (object)builtInTexts);   
            } 
            if (cpp)  
            { 
                // The last setting written. It is stored only when cpp is true.
                writer.AddValue(bk.a("\u001E#4;739\u001C36.?(34="), (object)cpp);  
            } 
        } 
    }           
} 
