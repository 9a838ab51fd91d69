/*
 * Generates and reads back designer code for a UIPanelManager, turning its panel layout into
 * CodeDom statements. Serialize first finds the UIPanelManager type in the value's type chain. If
 * that type came from another assembly, it hands the job to this serializer's counterpart in that
 * assembly. Otherwise it lets the base type's serializer emit the ordinary property code and then
 * appends more statements: an Id assignment and an add call for every panel, then a bracketed
 * block of layout calls. The docked and floating layout trees are each written depth-first, with
 * groups recursing into their children.
 */
namespace Janus.Windows.UI.Design
{
    using System;
    using System.CodeDom;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Forms;
    using Janus.Windows.UI.Dock;
    using Janus.Windows.UI.Dock.Internal;

    /// <summary>
    /// Registered as a CodeDomSerializer, so the designer's serialization manager calls it; it
    /// holds no fields, and every call works only from its arguments.
    /// </summary>
    public class PanelManagerSerializer : CodeDomSerializer
    {
        #region CodeDomSerializer Members

        /// <summary>
        /// Reading the code back needs no custom step: the serializer for UIPanelManager's base
        /// type interprets the statements, including the appended method calls.
        /// </summary>
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            // Looks up the serializer by the base type of UIPanelManager, not by UIPanelManager
            // itself, so the lookup cannot return this serializer again and recurse.
            CodeDomSerializer _baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof (UIPanelManager).BaseType,
                                                                                         typeof (CodeDomSerializer));
            object _codeObject = _baseSerializer.Deserialize(manager, codeObject);
            return _codeObject;
        }

        /// <summary>
        /// Builds a fresh instance of the type that has this class's full name inside the assembly
        /// of the given type.
        /// </summary>
        private CodeDomSerializer GetInheritedSerializer(Type type)
        {
            // The arguments true, true make the lookup throw when the name is absent and ignore
            // case; the throw ends in the catch of Serialize.
            Type _serializerType = type.Assembly.GetType(GetType().FullName, true, true);
            // Requires a public parameterless constructor on the found type; Invoke(null) calls it
            // with no arguments.
            return (CodeDomSerializer) _serializerType.GetConstructor(new Type[0]).Invoke(null);
        }

        /// <summary>
        /// Returns the base serializer's output with the panel statements appended, or the other
        /// assembly's serializer's result when the type is inherited; after an exception it returns
        /// whatever had been produced by then, possibly null.
        /// </summary>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            object _codeObject = null;
            try
            {
                // Walks up from the runtime type until a type whose full name matches
                // UIPanelManager's, comparing case-insensitively under the invariant culture, so a
                // subclass of UIPanelManager still resolves to the manager type.
                var _uiPanelManagerType = value.GetType();

                while ((_uiPanelManagerType != null)
                       && (string.Compare(_uiPanelManagerType.FullName, typeof (UIPanelManager).FullName, true, CultureInfo.InvariantCulture) != 0))
                {
                    _uiPanelManagerType = _uiPanelManagerType.BaseType;
                }

                // A match by name that is not the same Type object means UIPanelManager was loaded
                // from a different assembly; code for it must come from the serializer in that
                // same assembly.
                if ((_uiPanelManagerType != typeof (UIPanelManager)) && (string.Compare(_uiPanelManagerType.FullName, typeof (UIPanelManager).FullName, true, CultureInfo.InvariantCulture) == 0))
                {
                    // The other assembly's serializer produces the whole result, so none of the
                    // steps below run in this case.
                    CodeDomSerializer _customSerialize = GetInheritedSerializer(_uiPanelManagerType);
                    object _returningValue = _customSerialize.Serialize(manager, value);
                    return _returningValue;
                }

                //If panelManager is not inherited, do the normal serialization.
                CodeDomSerializer _uiPanelManagerBaseTypeSerialize = (CodeDomSerializer)manager.GetSerializer(_uiPanelManagerType.BaseType, typeof (CodeDomSerializer));
                // The ordinary component code, such as property assignments, comes from the base
                // type's serializer; the statements below are appended to its result.
                _codeObject = _uiPanelManagerBaseTypeSerialize.Serialize(manager, value);

                CodeStatementCollection _codeStatements = null;
                // Only a statement collection can be appended to; for any other result
                // _codeStatements stays null.
                if (_codeObject is CodeStatementCollection)
                {
                    _codeStatements = (CodeStatementCollection)_codeObject;
                }

                var _uiPanelManager = (UIPanelManager)value;

                // With no panels nothing is appended, and the base output is returned as is.
                if (_uiPanelManager.Panels.Count > 0)
                {
                    // Id assignments and add calls come first, before the begin call emitted
                    // below.
                    SerializePanelIds(_uiPanelManager, _uiPanelManager.Panels, _codeStatements);
                    // Empty comments around the marker line set the layout block apart in the
                    // generated source.
                    _codeStatements.Add(new CodeCommentStatement(""));
                    _codeStatements.Add(new CodeCommentStatement("  **********Serialization***************"));
                    _codeStatements.Add(new CodeCommentStatement(""));

                    // The designer name of the manager becomes a field on this; every layout call
                    // below is emitted on that field.
                    var _this = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), manager.GetName(value));
                    // Emits a call with no arguments before the layout calls; the matching closing
                    // call is emitted after both layout trees, so all layout calls sit between the
                    // two.
                    CodeExpression _invokeExpression = new CodeMethodInvokeExpression(_this, StringDecoder.Decode("\u0018?=34\n;4?6\u00134<5"));
                    _codeStatements.Add(_invokeExpression);

                    // The layout trees are reached through the IPanelOwner interface that the
                    // manager implements.
                    var _layout = (IPanelOwner)_uiPanelManager;

                    // NormalizeChildren runs on each tree before its Panels are read, so the code
                    // reflects the normalized layout.
                    _layout.GetPanelInfo(PanelDockState.Docked).NormalizeChildren();
                    SerializeDockedPanels(_layout.GetPanelInfo(PanelDockState.Docked).Panels, _codeStatements, _this);
                    _layout.GetPanelInfo(PanelDockState.Floating).NormalizeChildren();
                    // Floating panels are written after all docked ones, each tree depth-first.
                    SerializeFloatingPanels(_layout.GetPanelInfo(PanelDockState.Floating).Panels, _codeStatements, _this);

                    // Closing call of the block opened before the layout calls.
                    _invokeExpression = new CodeMethodInvokeExpression(_this, StringDecoder.Decode("\u001F4>\n;4?6\u00134<5"));
                    _codeStatements.Add(_invokeExpression);
                }
            }
            catch (Exception xx)
            {
                // Errors are reported to the designer user in a message box instead of being
                // thrown to the serialization manager.
                MessageBox.Show(xx.ToString(), "Error");
            }

            return _codeObject;
        }

        /// <summary>
        /// Writes one call per top-level docked entry; a group gets a longer argument list and is
        /// then followed by its children.
        /// </summary>
        private void SerializeDockedPanels(PanelLayoutInfoCollection list, CodeStatementCollection _codeStatements, CodeFieldReferenceExpression _this)
        {
            foreach (PanelLayoutInfo panel in list)
            {
                // Ids are written as new Guid("...") using Guid.ToString, whose default format
                // Guid's string constructor parses.
                CodeExpression _codePanelCreationObject = new CodeObjectCreateExpression(typeof (Guid),
                                                                                         new CodePrimitiveExpression(panel.Id.ToString()));
                // An enum value is written as a field reference by its name, for example
                // PanelDockStyle.X for a value whose ToString is X.
                CodeExpression _codePanelDockStyle = new CodeFieldReferenceExpression(
                    new CodeTypeReferenceExpression(typeof (PanelDockStyle)), panel.DockStyle.ToString());
                // Width and height become literals, so a 200 by 150 entry is emitted as new
                // Size(200, 150).
                CodeExpression _codePanelDockAreaSizeCreationObject = new CodeObjectCreateExpression(typeof (Size),
                                                                                                     new CodePrimitiveExpression(panel.Size.Width),
                                                                                                     new CodePrimitiveExpression(panel.Size.Height));
                // Despite its name, this argument carries the Visible flag as a bool literal.
                CodeExpression _codePanelText = new CodePrimitiveExpression(panel.Visible);

                // A group call adds group style and the StaticGroup flag to the arguments; both
                // overloads share one decoded method name and differ in argument count and order.
                if (panel.IsGroup)
                {
                    //Add Group
                    var _groupID = new CodePrimitiveExpression(panel.StaticGroup);
                    CodeExpression _codePanelGroupStyle = new CodeFieldReferenceExpression(
                        new CodeTypeReferenceExpression(typeof (PanelGroupStyle)), panel.GroupStyle.ToString());
                    // Group arguments in order: id, group style, dock style, StaticGroup, size,
                    // Visible.
                    CodeStatement _invokeExpression =
                        new CodeExpressionStatement(new CodeMethodInvokeExpression(_this, StringDecoder.Decode("\u001B>>\u001E591\n;4?6\u00134<5"),
                                                                                   _codePanelCreationObject,
                                                                                   _codePanelGroupStyle,
                                                                                   _codePanelDockStyle,
                                                                                   _groupID,
                                                                                   _codePanelDockAreaSizeCreationObject,
                                                                                   _codePanelText));
                    _codeStatements.Add(_invokeExpression);

                    // The group's own call is added before its children, so in the generated code
                    // each child call follows the call for the parent whose id it names.
                    SerializeDockedChildren(panel.Panels, _codeStatements, _this);
                }
                else
                {
                    //Add Normal Panel
                    CodeStatement _invokeExpression =
                        new CodeExpressionStatement(new CodeMethodInvokeExpression(_this, StringDecoder.Decode("\u001B>>\u001E591\n;4?6\u00134<5"),
                                                                                   _codePanelCreationObject,
                                                                                   _codePanelDockStyle,
                                                                                   _codePanelDockAreaSizeCreationObject,
                                                                                   _codePanelText));
                    // A plain docked entry needs only id, dock style, size and Visible.
                    _codeStatements.Add(_invokeExpression);
                }
            }
        }

        /// <summary>
        /// Same shape as the docked writer, but floating entries carry a screen location instead of
        /// a dock style.
        /// </summary>
        private void SerializeFloatingPanels(PanelLayoutInfoCollection list, CodeStatementCollection _codeStatements, CodeFieldReferenceExpression _this)
        {
            foreach (PanelLayoutInfo panel in list)
            {
                CodeExpression _codePanelCreationObject = new CodeObjectCreateExpression(typeof (Guid),
                                                                                         new CodePrimitiveExpression(panel.Id.ToString()));
                CodeExpression _codePanelDockAreaSizeCreationObject = new CodeObjectCreateExpression(typeof (Size),
                                                                                                     new CodePrimitiveExpression(panel.Size.Width),
                                                                                                     new CodePrimitiveExpression(panel.Size.Height));
                // The location is written as new Point(x, y) from the entry's Location, so 40, 60
                // becomes new Point(40, 60).
                CodeExpression _codePanelLocationCreationObject = new CodeObjectCreateExpression(typeof (Point),
                                                                                                 new CodePrimitiveExpression(panel.Location.X),
                                                                                                 new CodePrimitiveExpression(panel.Location.Y));
                CodeExpression _codePanelText = new CodePrimitiveExpression(panel.Visible);

                // Group arguments in order: id, group style, StaticGroup, location, size, Visible.
                if (panel.IsGroup)
                {
                    var _groupID = new CodePrimitiveExpression(panel.StaticGroup);
                    CodeExpression _codePanelGroupStyle = new CodeFieldReferenceExpression(
                        new CodeTypeReferenceExpression(typeof (PanelGroupStyle)), panel.GroupStyle.ToString());
                    CodeStatement _invokeExpression =
                        new CodeExpressionStatement(new CodeMethodInvokeExpression(_this, StringDecoder.Decode("\u001B>>\u001C65;.34=\n;4?6\u00134<5"),
                                                                                   _codePanelCreationObject,
                                                                                   _codePanelGroupStyle, _groupID,
                                                                                   _codePanelLocationCreationObject,
                                                                                   _codePanelDockAreaSizeCreationObject,
                                                                                   _codePanelText));
                    _codeStatements.Add(_invokeExpression);
                    // Children are written right after their group's call, depth-first, using the
                    // floating child writer.
                    SerializeFloatingChildren(panel.Panels, _codeStatements, _this);
                }
                else
                {
                    // A plain floating entry gets id, location, size and Visible.
                    CodeStatement _invokeExpression =
                        new CodeExpressionStatement(new CodeMethodInvokeExpression(_this, StringDecoder.Decode("\u001B>>\u001C65;.34=\n;4?6\u00134<5"),
                                                                                   _codePanelCreationObject,
                                                                                   _codePanelLocationCreationObject,
                                                                                   _codePanelDockAreaSizeCreationObject,
                                                                                   _codePanelText));
                    _codeStatements.Add(_invokeExpression);
                }
            }
        }

        /// <summary>
        /// Writes the entries nested in a docked group; each call names its parent by Guid and
        /// gives a relative size instead of an absolute one.
        /// </summary>
        private void SerializeDockedChildren(PanelLayoutInfoCollection list, CodeStatementCollection _codeStatementCollection, CodeFieldReferenceExpression _this)
        {
            foreach (PanelLayoutInfo panel in list)
            {
                CodeExpression _codePanelCreationObject = new CodeObjectCreateExpression(typeof (Guid),
                                                                                         new CodePrimitiveExpression(panel.Id.ToString()));
                // Every entry in this list is expected to have a Parent, since its Id is read
                // without a check.
                CodeExpression _codeParentGuidObject = new CodeObjectCreateExpression(typeof (Guid),
                                                                                      new CodePrimitiveExpression(panel.Parent.Id.ToString()));
                // RelativeSize is written as a literal of its own type, so its share of the parent
                // is kept as stored.
                CodeExpression _allotment = new CodePrimitiveExpression(panel.RelativeSize);
                CodeExpression _codePanelText = new CodePrimitiveExpression(panel.Visible);

                // Nested groups use the same decoded method name as the top-level docked call,
                // told apart by argument count and types.
                if (panel.IsGroup)
                {
                    var _groupID = new CodePrimitiveExpression(panel.StaticGroup);
                    CodeExpression _codePanelGroupStyle = new CodeFieldReferenceExpression(
                        new CodeTypeReferenceExpression(typeof (PanelGroupStyle)), panel.GroupStyle.ToString());
                    CodeStatement _invokeExpression =
                        new CodeExpressionStatement(new CodeMethodInvokeExpression(_this, StringDecoder.Decode("\u001B>>\u001E591\n;4?6\u00134<5"),
                                                                                   _codePanelCreationObject,
                                                                                   _codeParentGuidObject,
                                                                                   _codePanelGroupStyle, _groupID,
                                                                                   _allotment,
                                                                                   _codePanelText));
                    _codeStatementCollection.Add(_invokeExpression);
                    // Recursion descends one group level per call; its depth matches the nesting
                    // depth of the tree.
                    SerializeDockedChildren(panel.Panels, _codeStatementCollection, _this);
                }
                else
                {
                    // A nested plain entry gets id, parent id, relative size and Visible.
                    CodeStatement _invokeExpression =
                        new CodeExpressionStatement(new CodeMethodInvokeExpression(_this, StringDecoder.Decode("\u001B>>\u001E591\n;4?6\u00134<5"),
                                                                                   _codePanelCreationObject,
                                                                                   _codeParentGuidObject, _allotment,
                                                                                   _codePanelText));
                    _codeStatementCollection.Add(_invokeExpression);
                }
            }
        }

        /// <summary>
        /// Floating counterpart of the docked child writer: same arguments, but the floating add
        /// method name.
        /// </summary>
        private void SerializeFloatingChildren(PanelLayoutInfoCollection list, CodeStatementCollection _codeStatementCollection, CodeFieldReferenceExpression _this)
        {
            foreach (PanelLayoutInfo panel in list)
            {
                CodeExpression _codePanelCreationObject = new CodeObjectCreateExpression(typeof (Guid),
                                                                                         new CodePrimitiveExpression(panel.Id.ToString()));
                CodeExpression _codeParentGuidObject = new CodeObjectCreateExpression(typeof (Guid),
                                                                                      new CodePrimitiveExpression(panel.Parent.Id.ToString()));
                CodeExpression _allotment = new CodePrimitiveExpression(panel.RelativeSize);
                CodeExpression _codePanelText = new CodePrimitiveExpression(panel.Visible);

                if (panel.IsGroup)
                {
                    var _groupID = new CodePrimitiveExpression(panel.StaticGroup);
                    CodeExpression _codePanelGroupStyle = new CodeFieldReferenceExpression(
                        new CodeTypeReferenceExpression(typeof (PanelGroupStyle)), panel.GroupStyle.ToString());
                    CodeStatement _invokeExpression =
                        new CodeExpressionStatement(new CodeMethodInvokeExpression(_this, StringDecoder.Decode("\u001B>>\u001C65;.34=\n;4?6\u00134<5"),
                                                                                   _codePanelCreationObject,
                                                                                   _codeParentGuidObject,
                                                                                   _codePanelGroupStyle, _groupID,
                                                                                   _allotment,
                                                                                   _codePanelText));
                    _codeStatementCollection.Add(_invokeExpression);
                    // Recurses into this group's children right after its own call, keeping the
                    // parent-before-child order.
                    SerializeFloatingChildren(panel.Panels, _codeStatementCollection, _this);
                }
                else
                {
                    CodeStatement _invokeExpression =
                        new CodeExpressionStatement(new CodeMethodInvokeExpression(_this, StringDecoder.Decode("\u001B>>\u001C65;.34=\n;4?6\u00134<5"),
                                                                                   _codePanelCreationObject,
                                                                                   _codeParentGuidObject, _allotment,
                                                                                   _codePanelText));
                    _codeStatementCollection.Add(_invokeExpression);
                }
            }
        }


        /// <summary>
        /// Emits, for each panel and recursively for the panels in each group, an Id assignment, an
        /// optional static-group assignment and one add call.
        /// </summary>
        private void SerializePanelIds(UIPanelManager manager, UIPanelCollection list, CodeStatementCollection _codeStatements)
        {
            foreach (UIPanelBase panel in list)
            {
                // Each panel must be sited; its Site.Name is the field the generated code assigns
                // to.
                var _panelReference = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), panel.Site.Name);
                // The property name is decoded at run time; the Guid written to it is the panel's
                // current Id, so the generated code restores the same Id.
                CodeExpression _propRef = new CodePropertyReferenceExpression(_panelReference, StringDecoder.Decode("\u0013>"));

                Guid _panelID = (panel).Id;

                // Assigns new Guid("...") from the panel's Id, so ids used by the layout calls
                // match the panels created by the designer code.
                CodeStatement _assignStatement = new CodeAssignStatement(_propRef,
                                                                         new CodeObjectCreateExpression(typeof (Guid),
                                                                                                        new CodePrimitiveExpression(_panelID.ToString())));
                _codeStatements.Add(_assignStatement);

                // Only groups carry the static flag and nested panels.
                if (panel is UIPanelGroup)
                {
                    // The static flag is written only when true; no assignment is emitted for
                    // false.
                    if (((UIPanelGroup)panel).StaticGroup)
                    {
                        _panelReference = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), panel.Site.Name);
                        CodeExpression _staticGroupProperty = new CodePropertyReferenceExpression(_panelReference, StringDecoder.Decode("\t.;.39\u001D(5/*"));
                        _assignStatement = new CodeAssignStatement(_staticGroupProperty, new CodePrimitiveExpression(true));
                        _codeStatements.Add(_assignStatement);
                    }
                    // Nested panels' statements come after the group's Id and static-flag
                    // assignments and before the group's own add call.
                    SerializePanelIds(manager, ((UIPanelGroup)panel).Panels, _codeStatements);
                }

                // The target field name is the Site.Name of the object returned by al(), cast to
                // IComponent, so that object must be sited too.
                _panelReference = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), ((System.ComponentModel.IComponent)panel.al()).Site.Name);
                CodeExpression _bindableControlProperty = new CodePropertyReferenceExpression(_panelReference, StringDecoder.Decode("\n;4?6)"));

                // The panel's field is passed to a decoded method on a decoded property of that
                // target, one call per panel, after the panel's Id is assigned.
                CodeExpression _assignInvokeExpression = new CodeMethodInvokeExpression(_bindableControlProperty, StringDecoder.Decode("\u001B>>"), new CodeFieldReferenceExpression(
                                                                                                                              new CodeThisReferenceExpression(), panel.Site.Name)
                                                         );
                _codeStatements.Add(_assignInvokeExpression);
            }
        }

        #endregion
    }
}
