/*
 * Keeps an ordered list of UICommand objects for an ICommandCollectionOwner, which can be a
 * command manager, a command bar or a parent command, and forwards each member's events to that
 * owner. Add and Insert route each incoming command according to the owner's kind: they link it to
 * a same-key command in the manager, register its base command, or replace it with a new UICommand
 * built from it. The CollectionBase callbacks OnInsertComplete and OnRemoveComplete then hook or
 * unhook handlers, notify the owner, manage design-container membership and renumber positions and
 * ranks. Two side collections, savedCommands and hiddenCommands, are filled through InnerList
 * without those callbacks. They feed layout serialization, SaveCommands/RestoreSavedCommands and
 * Merge/RevertMerge. The trackRanks flag is switched off around bulk additions so that AdjustRanks
 * does not shift ranks.
 */
using System;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.CommandBars
{
    /// <summary>
    /// Implements IJanusXmlLayoutsSupport so that layout readers and writers can persist the list
    /// together with its saved and hidden side collections.
    /// </summary>
    public class UICommandCollection : System.Collections.CollectionBase, Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport
    {
        /// <summary>
        /// Reports itself to the layout system as a collection with no identifier of its own;
        /// Serialize writes the items under indexed names or under their keys.
        /// </summary>
        bool IJanusXmlLayoutsSupport.IsCollection => true;
        string IJanusXmlLayoutsSupport.Identifier => null;

        /// <summary>
        /// Rebuilds hiddenCommands from one nested layout entry. Items are read under the shared
        /// prefix followed by 0, 1, 2 and so on, until a lookup returns null. If the nested entry
        /// is absent, any existing hidden collection is left empty but not set to null.
        /// </summary>
        internal void LoadHiddenCommands(PropertyValue info)
        {
            JanusLayoutReader pk = info.GetLayoutReader();
            PropertyValue o = pk[bm.a("\u0017?(=?>\u0019577;4>)")];
            // Clearing through InnerList skips OnRemoveComplete, so the old hidden commands are
            // neither disposed nor unhooked. The owner is resynchronised because this collection's
            // owner may have changed since the hidden list was built.
            if (hiddenCommands != null)
            {
                hiddenCommands.InnerList.Clear();
                hiddenCommands.owner = owner;
            }
            if (o != null)
            {
                if (hiddenCommands == null)
                {
                    // Created with the merged flag set, so Serialize later writes these items
                    // under indexed names instead of keys.
                    hiddenCommands = new UICommandCollection(owner, true);
                }
                JanusLayoutReader jz = o.GetLayoutReader();
                int i = 0;
                // The loop ends at the first missing index, so with entries 0, 1 and 3 only the
                // first two commands are loaded.
                PropertyValue p = jz[bm.a("\u0019577;4>") + i];
                while (p != null)
                {
                    UICommand command = new UICommand();
                    p.DeserializeObject(command);
                    if (owner.GetCommandManager() != null)
                    {
                        command.a(owner.GetCommandManager().Id, true);
                    }
                    else
                    {
                        command.c(true);
                    }
                    // Added through InnerList, so no event handlers are hooked, no container
                    // registration happens and no ranks change for hidden commands.
                    hiddenCommands.InnerList.Add(command);
                    i++;
                    // Runs after the command is already in the hidden list, with the same layout
                    // entry; the manager passed here may be null when the owner has none.
                    command.a(p, owner.GetCommandManager());
                    p = jz[bm.a("\u0019577;4>") + i];
                }
            }
        }

        /// <summary>
        /// Rebuilds savedCommands from its nested layout entry, using the same indexed read loop as
        /// LoadHiddenCommands. The collection is created without the merged flag, and each command
        /// receives its read index through command.c(i). That is the same call UpdatePositions
        /// makes with a list index.
        /// </summary>
        internal void LoadSavedCommands(PropertyValue info)
        {
            JanusLayoutReader pk = info.GetLayoutReader();
            PropertyValue o1 = pk[bm.a("\u0015(3=34;6\u0019577;4>)")];
            if (savedCommands != null)
            {
                // InnerList.Clear bypasses OnRemoveComplete, so saved commands that were already
                // present are not disposed.
                savedCommands.InnerList.Clear();
                savedCommands.owner = owner;
            }
            if (o1 != null)
            {
                if (savedCommands == null)
                {
                    savedCommands = new UICommandCollection(owner);
                }
                JanusLayoutReader jz = o1.GetLayoutReader();
                int i = 0;
                PropertyValue p = jz[bm.a("\u0019577;4>") + i];
                while (p != null)
                {
                    UICommand command = new UICommand();
                    p.DeserializeObject(command);
                    savedCommands.InnerList.Add(command);
                    // Index 0 goes to the first entry read, 1 to the next, and so on, so the
                    // stored value matches the order in the layout.
                    command.c(i);
                    i++;
                    command.a(p, owner.GetCommandManager());
                    p = jz[bm.a("\u0019577;4>") + i];
                }
            }
        }

        /// <summary>
        /// Rebuilds this list from indexed layout entries. Where a command with the same Name
        /// already exists, that object is reused and deserialized in place, so references held
        /// elsewhere stay valid. All results are gathered first. The list is then detached and
        /// emptied, and the commands are re-added in layout order without rank adjustment.
        /// </summary>
        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            int i = 0;
            PropertyValue p = reader[bm.a("\u0019577;4>") + i];
            ArrayList arrayList = new ArrayList();
            while (p != null)
            {
                JanusLayoutReader jz = p.GetLayoutReader();
                // The value read here is matched against Name, not Key. FindByName returns null
                // for an empty string, so an entry without this value always produces a new
                // command.
                string key = (string)JanusLayoutReader.GetPropertyValue(jz, bm.a("\u0014;7?"), typeof(string), bm.a(""));
                UICommand command = FindByName(key);
                if (command == null)
                {
                    command = new UICommand();
                }
                p.DeserializeObject(command);
                arrayList.Add(command);
                // Gives each command its layout order index; UpdatePositions overwrites it with
                // the list index as the commands are re-added below.
                command.c(i);
                i++;
                p = reader[bm.a("\u0019577;4>") + i];
            }
            // DetachAndReset sets owner to null, and OnInsertComplete dereferences owner, so the
            // owner must be put back before any command is re-added.
            ICommandCollectionOwner previousOwner = owner;
            // Also sets hiddenCommands to null, so the hidden list does not survive a Deserialize.
            DetachAndReset();
            owner = previousOwner;
            foreach (UICommand command in arrayList)
            {
                // Goes through List, so OnInsertComplete hooks events, notifies the owner and
                // renumbers positions, while trackRanks is false so AdjustRanks is skipped.
                AddWithoutRankUpdate(command);
            }
        }

        /// <summary>
        /// Writes each item, then the saved and hidden collections as nested entries, which
        /// serialize themselves through this same method. A non-merged collection owned by a
        /// UICommandManager writes items under their Key. Any other collection writes them under
        /// the prefix plus a counter: three commands on a bar become prefix0, prefix1 and prefix2.
        /// </summary>
        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
        {
            int i = 0;
            foreach (UICommand command in this)
            {
                if (!isMergedCollection && owner is UICommandManager)
                {
                    info.AddValue(command.Key, command);
                }
                else
                {
                    info.AddValue(bm.a("\u0019577;4>") + i, command);
                }
                i++;
            }
            if (savedCommands != null)
            {
                info.AddValue(bm.a("\u0015(3=34;6\u0019577;4>)"), savedCommands);
            }
            if (hiddenCommands != null)
            {
                info.AddValue(bm.a("\u0017?(=?>\u0019577;4>)"), hiddenCommands);
            }
        }

        /// <summary>
        /// Set only by the two-argument constructor; when true, Serialize always uses indexed
        /// names. AddHiddenCommand and LoadHiddenCommands create hidden collections this way.
        /// </summary>
        private bool isMergedCollection = false;

        /// <summary>
        /// True while a merge result is in place. Merge returns at once while it is set; it is
        /// cleared by RevertMerge or when Merge finds nothing to merge. While set, AdjustRanks also
        /// hands the inserted index to the new command.
        /// </summary>
        internal bool isMerged = false;

        /// <summary>
        /// Side list of commands filled through InnerList, so its members are not hooked by this
        /// collection. It is created lazily and is null until something is hidden or loaded.
        /// </summary>
        internal UICommandCollection hiddenCommands = null;

        /// <summary>
        /// When false, AdjustRanks does nothing. Each bulk path sets it false around its List calls
        /// and sets it back to true afterwards.
        /// </summary>
        private bool trackRanks = true;

        /// <summary>
        /// Snapshot produced by SaveCommands or LoadSavedCommands and consumed by
        /// RestoreSavedCommands; null when nothing has been saved.
        /// </summary>
        internal UICommandCollection savedCommands = null;

        /// <summary>
        /// Almost every event handler and insert/remove callback dereferences this field.
        /// DetachAndReset sets it to null, so callers restore it before adding again.
        /// </summary>
        internal ICommandCollectionOwner owner = null;

        /// <summary>
        /// Only this constructor sets the merged flag, which changes the naming used by Serialize.
        /// </summary>
        internal UICommandCollection(ICommandCollectionOwner owner, bool mergedCollection)
        {
            this.owner = owner;
            isMergedCollection = mergedCollection;
        }

        internal UICommandCollection(ICommandCollectionOwner owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Returns false when there is no hidden list or the command is not in it. Remove goes
        /// through List, so the hidden collection's OnRemoveComplete runs for the command.
        /// </summary>
        internal bool RemoveHiddenCommand(UICommand cmd)
        {
            if (hiddenCommands != null && hiddenCommands.Contains(cmd))
            {
                hiddenCommands.Remove(cmd);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes each command its current list index through command.b(int). This is a different
        /// call from the command.c(int) that UpdatePositions makes; Merge runs it once before
        /// applying the merge.
        /// </summary>
        private void UpdateCommandIndexes()
        {
            for (int i = 0; i < List.Count; i++)
            {
                UICommand command = (UICommand)List[i];
                command.b(i);
            }
        }

        /// <summary>
        /// Walks this level only. It recurses into the child collection of each command that has no
        /// BaseCommand, and for each command where command.k() is true it calls command.a with the
        /// id and false.
        /// </summary>
        internal void ClearMergeFlags(System.Guid id)
        {
            foreach (UICommand command in List)
            {
                if (command.BaseCommand == null)
                {
                    command.Commands.ClearMergeFlags(id);
                }
                if (command.k())
                {
                    command.a(id, false);
                }
            }
        }

        /// <summary>
        /// Links each child of source to the manager command with the same key (case-insensitive),
        /// through command.a(UICommand). Children without a match are left unlinked, and this
        /// collection is not touched.
        /// </summary>
        internal void ResolveChildBaseCommands(UICommand source, UICommandManager cmdMgr)
        {
            foreach (UICommand command1 in source.Commands)
            {
                UICommand command2 = cmdMgr.Commands.FindByKey(command1.Key);
                if (command2 != null)
                {
                    command1.a(command2);
                }
            }
        }

        /// <summary>
        /// First links every command here to its same-key manager command. Then every command still
        /// without a BaseCommand gets command.d(true). Finally a merge runs with a null source, so
        /// only the existing hidden list takes part; without one, Merge resets isMerged and
        /// returns.
        /// </summary>
        internal void ResolveBaseCommandsAndMerge(UICommandCollection source, UICommandManager cmdMgr)
        {
            foreach (UICommand command1 in this)
            {
                UICommand command2 = cmdMgr.Commands.FindByKey(command1.Key);
                if (command2 != null)
                {
                    command1.a(command2);
                }
            }
            foreach (UICommand command1 in this)
            {
                if (command1.BaseCommand == null)
                {
                    command1.d(true);
                }
            }
            Merge((UICommandCollection)null, cmdMgr);
        }

        /// <summary>
        /// Builds a temporary collection of incoming commands from the hidden list or from source,
        /// then applies each one to this list according to its CommandMergeType. Finally this list
        /// is re-sorted with three comparers in turn. Re-entry is blocked by isMerged, so a second
        /// call has no effect until RevertMerge clears the flag.
        /// </summary>
        internal void Merge(UICommandCollection source, UICommandManager cmdMgr)
        {
            if (isMerged)
            {
                return;
            }
            isMerged = true;
            // The temporary collection is filled only through InnerList, so its commands are not
            // hooked and the owner gets no events from it.
            UICommandCollection collection = new UICommandCollection(owner);
            if (hiddenCommands != null)
            {
                foreach (UICommand hiddenCommand in hiddenCommands)
                {
                    UICommand command = cmdMgr.Commands.FindByKey(hiddenCommand.Key);
                    // A hidden command is kept when it has a same-key manager command and
                    // command.R() is false, in which case it is linked to that command. It is also
                    // kept when R() is true and there is no source. Any other hidden command is
                    // left out of this pass.
                    if (command != null && !hiddenCommand.R())
                    {
                        hiddenCommand.a(command);
                        hiddenCommand.a(owner.GetCommandManager().Id, true);
                        collection.InnerList.Add(hiddenCommand);
                    }
                    else if (hiddenCommand.R() && source == null)
                    {
                        hiddenCommand.a(owner.GetCommandManager().Id, true);
                        collection.InnerList.Add(hiddenCommand);
                    }
                }
            }
            else if (source != null && source.Count > 0)
            {
                foreach (UICommand command in source)
                {
                    AddHiddenCommand(command);
                }
            }
            else
            {
                // Nothing to merge: the flag is reset so that a later call can try again.
                isMerged = false;
                return;
            }
            if (source != null)
            {
                foreach (UICommand srcCmd in source)
                {
                    UICommand destCmd = collection.FindByKey(srcCmd.Key);
                    // Source commands are taken when the temporary collection has no command with
                    // the same key, or whenever R() is true.
                    if (destCmd == null || srcCmd.R())
                    {
                        // When both R() and dzd are set, the command is first removed from this
                        // list with rank tracking off. The Contains check is needed because Remove
                        // on a missing item throws ArgumentException.
                        if (srcCmd.R() && srcCmd.dzd)
                        {
                            if (Contains(srcCmd))
                            {
                                trackRanks = false;
                                Remove(srcCmd);
                                trackRanks = true;
                            }
                        }
                        srcCmd.a(owner.GetCommandManager().Id, true);
                        // Keeps the source order where possible. With 5 source items and 2 already
                        // collected, the item at source index 0 is inserted at the front, while
                        // the item at index 2 fails the bound check (2 is not below 2) and is
                        // appended.
                        int idx = source.IndexOf(srcCmd);
                        if (idx < 0 || idx >= collection.Count)
                        {
                            collection.InnerList.Add(srcCmd);
                        }
                        else
                        {
                            collection.InnerList.Insert(source.IndexOf(srcCmd), srcCmd);
                        }
                    }
                }
            }
            // Rank tracking is switched off for the whole apply loop, so its List.Add calls leave
            // other commands' ranks untouched.
            UpdateCommandIndexes();
            trackRanks = false;
            foreach (UICommand cmd in collection)
            {
                CommandMergeType cmdMerge = cmd.MergeType;
                // The target is looked up by key, ignoring case, in this list as it stands when
                // the loop reaches this command. Commands added earlier in the loop can therefore
                // be found as targets.
                UICommand tCmd = FindByKey(cmd.Key);
                if (tCmd != null)
                {
                    // A Default merge type on the incoming command inherits the target's merge
                    // type; if there is no target it stays Default and takes the default branch.
                    if (cmdMerge == CommandMergeType.Default)
                    {
                        cmdMerge = tCmd.MergeType;
                    }
                }
                else
                {
                    cmd.a(owner.GetCommandManager().Id, true);
                }
                // When R() is true, Add is forced regardless of the merge type or of a same-key
                // target.
                if (cmd.R())
                {
                    cmdMerge = CommandMergeType.Add;
                    cmd.a(owner.GetCommandManager().Id, true);
                }
                switch (cmdMerge)
                {
                    // Add appends even when a same-key target exists, so both end up in the list.
                    case CommandMergeType.Add:
                        List.Add(cmd);
                        break;
                    // Hide leaves the list unchanged: the target gets d(true) and the incoming
                    // command is linked to it with b(tCmd). This happens only if the incoming
                    // command is not already a member.
                    case CommandMergeType.Hide:
                        if (tCmd != null && !Contains(cmd))
                        {
                            tCmd.d(true);
                            cmd.b(tCmd);
                        }
                        break;
                    // MergeItems merges the child collections recursively; the target's child
                    // collection has its own isMerged guard.
                    case CommandMergeType.MergeItems:
                        if (tCmd != null)
                        {
                            tCmd.Commands.Merge(cmd.Commands, cmdMgr);
                        }
                        else
                        {
                            List.Add(cmd);
                        }
                        break;
                    // Default and any other value replace the target at its index, so the incoming
                    // command takes the target's place; with no target it is appended.
                    default:
                        if (tCmd != null)
                        {
                            if (!Contains(cmd))
                            {
                                cmd.b(tCmd);
                                ReplaceCommand(tCmd, cmd);
                            }
                        }
                        else
                        {
                            List.Add(cmd);
                        }
                        break;
                }
            }
            trackRanks = true;
            // Each UpdatePositions writes the current indices through c(i), so the next comparer
            // sees the order left by the previous sort. No positions are written after the final
            // visual sort. ArrayList.Sort is not stable, so items a comparer ranks equal may
            // change relative order.
            CommandRetrieveRankComparer commandRetriveRankComparer = new CommandRetrieveRankComparer(this);
            InnerList.Sort(commandRetriveRankComparer);
            UpdatePositions();
            TagRankComparer tagRankComparer = new TagRankComparer(this);
            InnerList.Sort(tagRankComparer);
            UpdatePositions();
            VisualRankComparer visualRankComparer = new VisualRankComparer(this);
            InnerList.Sort(visualRankComparer);
        }

        /// <summary>
        /// Re-sorts with the tag-rank comparer and then rewrites every position to match the new
        /// order.
        /// </summary>
        internal void SortByTagRank()
        {
            TagRankComparer tagRankComparer = new TagRankComparer(this);
            InnerList.Sort(tagRankComparer);
            UpdatePositions();
        }

        /// <summary>
        /// Uses the list's Equals-based search and returns -1 when the command is absent.
        /// </summary>
        public int IndexOf(UICommand cmd)
        {
            return List.IndexOf(cmd);
        }

        /// <summary>
        /// Returns the first command with IsDefault set in list order, or null if none is marked.
        /// </summary>
        public UICommand GetDefaultCommand()
        {
            foreach (UICommand cmd in List)
            {
                if (cmd.IsDefault)
                {
                    return cmd;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds and returns a new collection that reverses the merge. This collection only has
        /// its isMerged flag cleared. Commands where k() is false are kept. A k() command linked
        /// through i() either restores that command (for Hide, by i().d(false)) or puts it back in
        /// its place, and the link is then cleared. A k() command without i() is dropped.
        /// </summary>
        internal UICommandCollection RevertMerge()
        {
            isMerged = false;
            UICommandCollection newCommands = new UICommandCollection(owner);
            // The new collection's Add calls run with rank tracking off, so ranks carried by the
            // commands are not shifted while it is built.
            newCommands.trackRanks = false;
            for (int i = 0; i < Count; i++)
            {
                UICommand command = (UICommand)List[i];
                if (!command.k())
                {
                    // Goes through the full Add, so owner-based routing and OnInsertComplete run
                    // on the new collection.
                    newCommands.Add(command);
                }
                else if (command.i() != null)
                {
                    if (command.MergeType == CommandMergeType.Hide)
                    {
                        command.i().d(false);
                    }
                    else
                    {
                        newCommands.Add(command.i());
                    }
                    command.b((UICommand)null);
                    command.a(owner.GetCommandManager().Id, false);
                }
                else
                {
                    command.a(owner.GetCommandManager().Id, false);
                }
            }
            newCommands.trackRanks = true;
            // The hidden list is shared by reference, not copied, so both collections see later
            // changes to it.
            newCommands.hiddenCommands = hiddenCommands;
            // The comparer is built on this, the merged collection, and orders the new one before
            // its positions are rewritten.
            PositionComparer sortComparer = new PositionComparer(this);
            newCommands.InnerList.Sort(sortComparer);
            newCommands.UpdatePositions();
            return newCommands;
        }

        /// <summary>
        /// Replaces the current list with the saved commands. For a command bar owner, the bar's
        /// controls are cleared first. The current commands are detached, and the saved objects
        /// themselves are re-added without rank updates. savedCommands is left intact, so the same
        /// objects would be added again on a second restore.
        /// </summary>
        internal void RestoreSavedCommands()
        {
            if (savedCommands != null)
            {
                if (owner is UICommandBar)
                {
                    ((UICommandBar)owner).Controls.Clear();
                }
                DetachAndReset();
                // DetachAndReset set owner to null, so the owner recorded in the saved collection
                // is used instead.
                owner = savedCommands.owner;
                if (owner.GetCommandManager() != null)
                {
                    // The manager's ehp flag is held true only while the commands are re-added,
                    // and n() is called after it is cleared.
                    owner.GetCommandManager().ehp = true;
                }
                foreach (UICommand cmd in savedCommands)
                {
                    AddWithoutRankUpdate(cmd);
                }
                if (owner.GetCommandManager() != null)
                {
                    owner.GetCommandManager().ehp = false;
                    owner.GetCommandManager().n();
                }
            }
        }

        /// <summary>
        /// Replaces any earlier snapshot with clones of the current commands; the clones are not
        /// hooked or registered.
        /// </summary>
        internal void SaveCommands()
        {
            savedCommands = CloneCommands();
        }

        /// <summary>
        /// The i--, i++ pair leaves i at 0 on each pass, so the first item is removed until Count
        /// reaches 0. Each removal goes through Remove and therefore OnRemoveComplete, unlike
        /// CollectionBase's own Clear.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < List.Count; i--, i++)
            {
                UICommand command = (UICommand)List[i];
                Remove(command);
            }
        }

        /// <summary>
        /// Unhooks every handler and empties the list without any remove callbacks, so commands are
        /// not disposed or taken out of their container. Unlike DetachAndReset, owner and
        /// hiddenCommands are kept.
        /// </summary>
        internal void DetachAndClear()
        {
            foreach (UICommand cmd in List)
            {
                cmd.Click -= new CommandEventHandler(HandleCommandClick);
                cmd.ControlValueChanged -= new CommandEventHandler(HandleCommandControlValueChanged);
                cmd.f(new CommandEventHandler(HandleCommandControlValueChanged));
                cmd.MouseHover -= new CommandEventHandler(HandleCommandHover);
                cmd.MouseLeave -= new CommandEventHandler(HandleCommandMouseLeave);
                cmd.Popup -= new CommandEventHandler(HandleCommandPopup);
                cmd.CloseUp -= new CommandEventHandler(HandleCommandCloseUp);
                cmd.h(new CommandEventHandler(HandleCommandClick));
                cmd.j(new CommandEventHandler(HandleCommandExpanded));
                cmd.l(new CommandEventHandler(HandleCommandCollapsed));
                cmd.b(new CommandEventHandler(HandleCommandHover));
                cmd.d(new CommandEventHandler(HandleCommandMouseLeave));
                cmd.p(new CommandEventHandler(HandleCommandPopup));
                cmd.n(new CommandEventHandler(HandleCommandCloseUp));
                cmd.b(new EventHandler(HandleCommandInvalidated));
                cmd.d(new CommandCollectionChangedEventHandler(HandleChildCommandAdded));
                cmd.b(new CommandCollectionChangedEventHandler(HandleChildCommandRemoved));
                cmd.t(new CommandEventHandler(HandleCommandExpanded));
                cmd.v(new CommandEventHandler(HandleCommandCollapsed));
                cmd.b(new EventHandler(HandleCommandInvalidated));
                cmd.r(new CommandEventHandler(HandleCommandRemoveRequest));
            }
            InnerList.Clear();
        }

        /// <summary>
        /// Clones each command with cmd.Clone into a new collection with the same owner. The clones
        /// are added through InnerList, so they are not hooked, and saved or hidden lists are not
        /// copied.
        /// </summary>
        internal UICommandCollection CloneCommands()
        {
            UICommandCollection newCommands = new UICommandCollection(owner);
            foreach (UICommand cmd in this)
            {
                UICommand newCommand = cmd.Clone();
                newCommands.InnerList.Add(newCommand);
            }
            return newCommands;
        }

        /// <summary>
        /// Adds one command at a time through Add; if one throws, the commands before it stay
        /// added.
        /// </summary>
        public void AddRange(UICommand[] commands)
        {
            foreach (UICommand command in commands)
            {
                Add(command);
            }
        }

        /// <summary>
        /// Creates the hidden list lazily with the merged flag. A command already in it (by Equals)
        /// is ignored, so repeated hiding does not duplicate entries.
        /// </summary>
        internal void AddHiddenCommand(UICommand hiddenCommand)
        {
            if (hiddenCommands == null)
            {
                hiddenCommands = new UICommandCollection(owner, true);
            }
            if (hiddenCommands.Contains(hiddenCommand))
            {
                return;
            }
            hiddenCommands.InnerList.Add(hiddenCommand);
        }

        /// <summary>
        /// Goes through Add, so a separator is treated like any other command for the owner's kind.
        /// </summary>
        public UICommand AddSeparator()
        {
            UICommand separator = new UICommand();
            separator.CommandType = CommandType.Separator;
            Add(separator);
            return separator;
        }

        /// <summary>
        /// Rejects a command already present, and any command that is, or has as its BaseCommand,
        /// the owning command. When command.k() is true the command goes to the hidden list and is
        /// still appended below. While the owner is initializing, no routing happens. Otherwise the
        /// rules depend on the owner: a manager validates the key and takes only root commands;
        /// other owners get linked to a manager command or have a new command added in place of the
        /// caller's.
        /// </summary>
        public void Add(UICommand command)
        {
            if (Contains(command))
            {
                throw new System.InvalidOperationException(bm.a(""));
            }
            if (owner is UICommand)
            {
                UICommand c = (UICommand)owner;
                if (c == command.BaseCommand || c == command)
                {
                    throw new System.InvalidOperationException(bm.a(""));
                }
            }
            if (command.k())
            {
                AddHiddenCommand(command);
            }
            else if (!owner.IsInitializing)
            {
                if (owner is UICommandManager)
                {
                    // When the manager's b(command, key) check fails, the add is refused with an
                    // ArgumentException that includes the key.
                    if (!((UICommandManager)owner).b(command, command.Key))
                    {
                        throw new System.ArgumentException(string.Format(bm.a(""), command.Key));
                    }
                    // A manager holds only root commands, so a command that already has a base
                    // command is refused.
                    if (command.BaseCommand != null)
                    {
                        throw new System.InvalidOperationException(bm.a(""));
                    }
                    // Child separators without a base get a(s()) from the manager. Child commands
                    // whose base is not in any manager have that base added here first, through a
                    // recursive Add.
                    foreach (UICommand addedCommand in command.Commands)
                    {
                        if (addedCommand.BaseCommand == null)
                        {
                            if (addedCommand.CommandType == CommandType.Separator)
                            {
                                addedCommand.a(owner.GetCommandManager().s());
                            }
                        }
                        else if (addedCommand.BaseCommand.CommandManager == null)
                        {
                            Add(addedCommand.BaseCommand);
                        }
                    }
                }
                else if (command.BaseCommand != null)
                {
                    // The base command is registered with the manager if it is not yet in one, so
                    // the linked command can be added to this list.
                    if (command.BaseCommand.CommandManager == null && owner.GetCommandManager() != null)
                    {
                        owner.GetCommandManager().Commands.Add(command.BaseCommand);
                    }
                }
                else
                {
                    if (owner.GetCommandManager() != null)
                    {
                        if (command.CommandType == CommandType.Separator)
                        {
                            command.a(owner.GetCommandManager().s());
                        }
                        else if (command.Key.Length > 0)
                        {
                            // FindByKey ignores case, so adding Key "Save" to a bar whose manager
                            // holds a different "save" object links the new command to it and then
                            // appends it.
                            UICommand existingCommand = owner.GetCommandManager().Commands.FindByKey(command.Key);
                            if (existingCommand != null && existingCommand != command)
                            {
                                command.a(existingCommand);
                            }
                            else
                            {
                                // The caller's object is not placed in this list: a new UICommand
                                // is built from it and added through a recursive Add, and this
                                // call returns.
                                UICommand newCommand = new UICommand(command);
                                Add(newCommand);
                                return;
                            }
                        }
                        else
                        {
                            UICommand newCommand = new UICommand(command);
                            Add(newCommand);
                            return;
                        }
                    }
                }
            }
            // Runs OnInsertComplete, which hooks events, notifies the owner and renumbers.
            List.Add(command);
        }

        /// <summary>
        /// Skips all of Add's validation and routing. OnInsertComplete still runs, but AdjustRanks
        /// sees trackRanks false.
        /// </summary>
        internal void AddWithoutRankUpdate(UICommand command)
        {
            trackRanks = false;
            List.Add(command);
            trackRanks = true;
        }

        /// <summary>
        /// Appends without any callback, so nothing is hooked, announced or renumbered.
        /// </summary>
        internal void AddToInnerList(UICommand command)
        {
            InnerList.Add(command);
        }

        /// <summary>
        /// Unhooks every command, then sets owner and hiddenCommands to null and empties the list
        /// without remove callbacks. Callers must set owner again before adding, because
        /// OnInsertComplete and the handlers dereference it.
        /// </summary>
        internal void DetachAndReset()
        {
            foreach (UICommand cmd in List)
            {
                cmd.Click -= new CommandEventHandler(HandleCommandClick);
                cmd.ControlValueChanged -= new CommandEventHandler(HandleCommandControlValueChanged);
                cmd.MouseHover -= new CommandEventHandler(HandleCommandHover);
                cmd.MouseLeave -= new CommandEventHandler(HandleCommandMouseLeave);
                cmd.Popup -= new CommandEventHandler(HandleCommandPopup);
                cmd.CloseUp -= new CommandEventHandler(HandleCommandCloseUp);
                cmd.h(new CommandEventHandler(HandleCommandClick));
                cmd.j(new CommandEventHandler(HandleCommandExpanded));
                cmd.l(new CommandEventHandler(HandleCommandCollapsed));
                cmd.f(new CommandEventHandler(HandleCommandControlValueChanged));
                cmd.b(new CommandEventHandler(HandleCommandHover));
                cmd.d(new CommandEventHandler(HandleCommandMouseLeave));
                cmd.p(new CommandEventHandler(HandleCommandPopup));
                cmd.n(new CommandEventHandler(HandleCommandCloseUp));
                cmd.b(new EventHandler(HandleCommandInvalidated));
                cmd.d(new CommandCollectionChangedEventHandler(HandleChildCommandAdded));
                cmd.b(new CommandCollectionChangedEventHandler(HandleChildCommandRemoved));
                cmd.b(new EventHandler(HandleCommandInvalidated));
                cmd.r(new CommandEventHandler(HandleCommandRemoveRequest));
                cmd.t(new CommandEventHandler(HandleCommandExpanded));
                cmd.v(new CommandEventHandler(HandleCommandCollapsed));
            }
            owner = null;
            hiddenCommands = null;
            InnerList.Clear();
        }

        /// <summary>
        /// Uses the same validation and routing as Add, but at a position. The manager branch
        /// registers child base commands with Add, not Insert. The recursive Insert passes the
        /// original index, which is clamped there.
        /// </summary>
        public void Insert(int index, UICommand command)
        {
            if (Contains(command))
            {
                throw new System.InvalidOperationException(bm.a(""));
            }
            if (owner is UICommand)
            {
                UICommand c = (UICommand)owner;
                if (c == command.BaseCommand || c == command)
                {
                    throw new System.InvalidOperationException(bm.a(""));
                }
            }
            if (command.k())
            {
                AddHiddenCommand(command);
            }
            else if (!owner.IsInitializing)
            {
                if (owner is UICommandManager)
                {
                    if (!((UICommandManager)owner).b(command, command.Key))
                    {
                        throw new System.ArgumentException(string.Format(bm.a(""), command.Key));
                    }
                    if (command.BaseCommand != null)
                    {
                        throw new System.InvalidOperationException(bm.a(""));
                    }
                    foreach (UICommand addedCommand in command.Commands)
                    {
                        if (addedCommand.BaseCommand == null)
                        {
                            if (addedCommand.CommandType == CommandType.Separator)
                            {
                                addedCommand.a(owner.GetCommandManager().s());
                            }
                        }
                        else if (addedCommand.BaseCommand.CommandManager == null)
                        {
                            Add(addedCommand.BaseCommand);
                        }
                    }
                }
                else if (command.BaseCommand != null)
                {
                    if (command.BaseCommand.CommandManager == null && owner.GetCommandManager() != null)
                    {
                        owner.GetCommandManager().Commands.Add(command.BaseCommand);
                    }
                }
                else
                {
                    if (owner.GetCommandManager() != null)
                    {
                        if (command.CommandType == CommandType.Separator)
                        {
                            command.a(owner.GetCommandManager().s());
                        }
                        else if (command.Key.Length > 0)
                        {
                            UICommand existingCommand = owner.GetCommandManager().Commands.FindByKey(command.Key);
                            if (existingCommand != null && existingCommand != command)
                            {
                                command.a(existingCommand);
                            }
                            else
                            {
                                UICommand newCommand = new UICommand(command);
                                Insert(index, newCommand);
                                return;
                            }
                        }
                        else
                        {
                            UICommand newCommand = new UICommand(command);
                            Insert(index, newCommand);
                            return;
                        }
                    }
                }
            }
            // Only indices above Count are clamped: with 3 items, index 10 becomes 3 and appends.
            // A negative index reaches List.Insert, which throws ArgumentOutOfRangeException.
            if (index > List.Count)
            {
                index = List.Count;
            }
            List.Insert(index, command);
        }

        /// <summary>
        /// oldCommand must be in the list, otherwise IndexOf gives -1 and the setter throws. The
        /// setter does not run OnInsertComplete or OnRemoveComplete, so hooks are swapped here by
        /// hand. The old command is not disposed or removed from its container, and positions and
        /// ranks are not updated.
        /// </summary>
        internal void ReplaceCommand(UICommand oldCommand, UICommand newCommand)
        {
            UnhookCommand(oldCommand);
            int idx = List.IndexOf(oldCommand);
            List[idx] = newCommand;
            HookCommand(newCommand);
        }

        /// <summary>
        /// CollectionBase throws ArgumentException when the command is not in the list; on success
        /// OnRemoveComplete runs with the removed index.
        /// </summary>
        public void Remove(UICommand command)
        {
            List.Remove(command);
        }

        /// <summary>
        /// Goes through Remove, so an out-of-range index throws from the indexer before anything is
        /// removed.
        /// </summary>
        public void RemoveAt(int index)
        {
            Remove(this[index]);
        }

        public bool Contains(UICommand command)
        {
            return List.Contains(command);
        }

        /// <summary>
        /// Matches on Key ignoring case with the invariant culture, unlike the overload above,
        /// which compares whole objects.
        /// </summary>
        public bool Contains(string key)
        {
            System.Globalization.CultureInfo stringComparer = System.Globalization.CultureInfo.InvariantCulture;
            foreach (UICommand cmd in this)
            {
                if (string.Compare(cmd.Key, key, true, stringComparer) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public UICommand this[int index]
        {
            get
            {
                return (UICommand)List[index];
            }
        }

        /// <summary>
        /// Unlike FindByKey, which returns null, this throws ArgumentOutOfRangeException when no
        /// key matches.
        /// </summary>
        public UICommand this[string key]
        {
            get
            {
                System.Globalization.CultureInfo stringComparer = System.Globalization.CultureInfo.InvariantCulture;
                foreach (UICommand cmd in List)
                {
                    if (string.Compare(key, cmd.Key, true, stringComparer) == 0)
                    {
                        return cmd;
                    }
                }
                throw new System.ArgumentOutOfRangeException(bm.a("") + key + bm.a(""));
            }
        }

        /// <summary>
        /// Matches on Name, not Key, ignoring case. An empty name always returns null, so nameless
        /// commands are never matched.
        /// </summary>
        internal UICommand FindByName(string name)
        {
            if (name.Length == 0)
            {
                return null;
            }
            System.Globalization.CultureInfo stringComparer = System.Globalization.CultureInfo.InvariantCulture;
            foreach (UICommand cmd in List)
            {
                if (string.Compare(name, cmd.Name, true, stringComparer) == 0)
                {
                    return cmd;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first member for which Equals with c is true, or null.
        /// </summary>
        internal UICommand FindEqual(UICommand c)
        {
            foreach (UICommand command in List)
            {
                if (command.Equals(c))
                {
                    return command;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first case-insensitive Key match in list order, so with duplicate keys only
        /// the first is found. A null key matches only a command whose Key is null.
        /// </summary>
        internal UICommand FindByKey(string key)
        {
            System.Globalization.CultureInfo stringComparer = System.Globalization.CultureInfo.InvariantCulture;
            foreach (UICommand cmd in List)
            {
                if (string.Compare(key, cmd.Key, true, stringComparer) == 0)
                {
                    return cmd;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares against the value returned by cmd.N(), not Key or Name, ignoring case with the
        /// invariant culture.
        /// </summary>
        internal UICommand FindByText(string text)
        {
            System.Globalization.CultureInfo stringComparer = System.Globalization.CultureInfo.InvariantCulture;
            foreach (UICommand cmd in List)
            {
                if (string.Compare(text, cmd.N(), true, stringComparer) == 0)
                {
                    return cmd;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses reference equality on object, so two separately boxed copies of the value 5 do not
        /// match each other.
        /// </summary>
        internal UICommand FindByTag(object tag)
        {
            foreach (UICommand cmd in List)
            {
                if (tag == cmd.Tag)
                {
                    return cmd;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs after every insertion through List. It sets commandManager when a manager owns the
        /// list, hooks handlers and tells the owner, passing the parent command when the owner is a
        /// UICommand. It then registers the command in the owner's design container when the
        /// command has none, and rewrites positions before shifting ranks.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            UICommand command = (UICommand)value;
            if (owner is UICommandManager)
            {
                command.commandManager = (UICommandManager)owner;
            }
            HookCommand(command);
            UICommand c = null;
            if (owner is UICommand)
            {
                c = owner as UICommand;
            }
            CommandCollectionChangedEventArgs arg = new CommandCollectionChangedEventArgs(command, c);
            owner.OnCommandAdded(arg);
            // Applies only when the owner is sited in a container and the command is not already
            // in one.
            if (command.Container == null && owner.OwnerSite != null && owner.OwnerSite.Container != null)
            {
                string name = CreateComponentName(command);
                // When CreateComponentName yields no characters, the container is left to assign
                // its own name.
                if (name.Length > 0)
                {
                    owner.OwnerSite.Container.Add(command, name);
                }
                else
                {
                    owner.OwnerSite.Container.Add(command);
                }
            }
            // Copies the container-assigned site name into Name, so the command's Name follows the
            // site name.
            if (command.Site != null && command.Site.Name != null && command.Site.Name.Length > 0)
            {
                command.Name = command.Site.Name;
            }
            UpdatePositions();
            AdjustRanks(index, command, false);
        }

        /// <summary>
        /// Starts from Key, or for keyless commands from one of two fallback strings, or from Name.
        /// A candidate the name service may not accept is left to CreateName. The checks are: a
        /// leading digit, a character that is not a letter or digit and differs from the single
        /// allowed one, or any of three specific characters.
        /// </summary>
        private string CreateComponentName(UICommand command)
        {
            string cmdName = command.Key;
            if (cmdName.Length == 0)
            {
                if (command.R())
                {
                    cmdName = bm.a("\t?*;(;.5(");
                }
                else if (command.Name.Length > 0)
                {
                    cmdName = command.Name;
                }
                else
                {
                    cmdName = bm.a("\u0019577;4>");
                }
            }
            string newName = cmdName;
            INameCreationService nameCreator = (INameCreationService)owner.OwnerSite.GetService(typeof(INameCreationService));
            if (nameCreator != null)
            {
                // Char.IsNumber checks only the first character; the loop below checks the rest.
                if (System.Char.IsNumber(cmdName, 0))
                {
                    return nameCreator.CreateName(owner.OwnerSite.Container, typeof(UICommand));
                }
                for (int i = 0; i < cmdName.Length; i++)
                {
                    if (!System.Char.IsLetterOrDigit(cmdName, i))
                    {
                        string s = (cmdName.Substring(i, 1));
                        if (s != bm.a("\u0005"))
                        {
                            return nameCreator.CreateName(owner.OwnerSite.Container, typeof(UICommand));
                        }
                    }
                }
                if (cmdName.IndexOf(bm.a("z")) != -1)
                {
                    return nameCreator.CreateName(owner.OwnerSite.Container, typeof(UICommand));
                }
                if (cmdName.IndexOf(bm.a("|")) != -1)
                {
                    return nameCreator.CreateName(owner.OwnerSite.Container, typeof(UICommand));
                }
                if (cmdName.IndexOf(bm.a("t")) != -1)
                {
                    return nameCreator.CreateName(owner.OwnerSite.Container, typeof(UICommand));
                }
                // For a manager owner the first candidate is cmdName itself. For other owners a
                // fixed suffix is appended first. Later candidates are cmdName plus the counter
                // starting at 2, without that suffix: "Save", then "Save2", "Save3".
                int iterator = 1;
                if (!(owner is UICommandManager))
                {
                    newName += bm.a("k");
                }
                try
                {
                    while (!nameCreator.IsValidName(newName))
                    {
                        iterator++;
                        newName = cmdName + iterator.ToString();
                    }
                }
                catch { }
                // The counter carries on from the first loop, so "Save3" rejected here is followed
                // by "Save4". The owner's manager is assumed non-null at this point.
                while (!owner.GetCommandManager().a(command, newName))
                {
                    iterator++;
                    newName = cmdName + iterator.ToString();
                }
            }
            else
            {
                // Without a name service no name is built; OnInsertComplete checks the length of
                // this result.
                return bm.a("");
            }
            return newName;
        }

        /// <summary>
        /// Compares Name ignoring case with the current culture and skips thisCommand itself. With
        /// checkChildCommands, direct children are searched with the flag off, so only one level
        /// down is checked.
        /// </summary>
        internal bool IsNameAvailable(UICommand thisCommand, string name, bool checkChildCommands)
        {
            foreach (UICommand cmd in this)
            {
                if (thisCommand != cmd)
                {
                    if (string.Compare(cmd.Name, name, true) == 0)
                    {
                        return false;
                    }
                    if (checkChildCommands)
                    {
                        if (!cmd.Commands.IsNameAvailable(thisCommand, name, false))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only the remove-request handler is detached here; commands stay in the list with their
        /// other handlers while leaving their container.
        /// </summary>
        internal void ReleaseFromContainer()
        {
            foreach (UICommand cmd in List)
            {
                cmd.r(new CommandEventHandler(HandleCommandRemoveRequest));
                if (cmd.Container != null)
                {
                    cmd.Container.Remove(cmd);
                }
            }
        }

        /// <summary>
        /// Registers the remove-request handler again through q, the same call HookCommand makes;
        /// ReleaseFromContainer and UnhookCommand pass this handler to r.
        /// </summary>
        internal void AttachRemoveHandlers()
        {
            foreach (UICommand cmd in List)
            {
                cmd.q(new CommandEventHandler(HandleCommandRemoveRequest));
            }
        }

        /// <summary>
        /// The public events are always subscribed. The extra handler registrations through the
        /// single-letter methods happen only when the owner is not a manager, so what a command
        /// reports depends on which list holds it. The remove-request handler is skipped for
        /// commands where k() is true.
        /// </summary>
        private void HookCommand(UICommand command)
        {
            command.Click += new CommandEventHandler(HandleCommandClick);
            command.ControlValueChanged += new CommandEventHandler(HandleCommandControlValueChanged);
            command.MouseHover += new CommandEventHandler(HandleCommandHover);
            command.MouseLeave += new CommandEventHandler(HandleCommandMouseLeave);
            command.Popup += new CommandEventHandler(HandleCommandPopup);
            command.CloseUp += new CommandEventHandler(HandleCommandCloseUp);
            command.a(new EventHandler(HandleCommandInvalidated));
            if (!command.k())
            {
                command.q(new CommandEventHandler(HandleCommandRemoveRequest));
            }
            if (!(owner is UICommandManager))
            {
                command.g(new CommandEventHandler(HandleCommandClick));
                command.a(new CommandEventHandler(HandleCommandHover));
                command.c(new CommandEventHandler(HandleCommandMouseLeave));
                command.o(new CommandEventHandler(HandleCommandPopup));
                command.m(new CommandEventHandler(HandleCommandCloseUp));
                command.e(new CommandEventHandler(HandleCommandControlValueChanged));
                command.s(new CommandEventHandler(HandleCommandExpanded));
                command.u(new CommandEventHandler(HandleCommandCollapsed));
                command.i(new CommandEventHandler(HandleCommandExpanded));
                command.k(new CommandEventHandler(HandleCommandCollapsed));
            }
            command.c(new CommandCollectionChangedEventHandler(HandleChildCommandAdded));
            command.a(new CommandCollectionChangedEventHandler(HandleChildCommandRemoved));
        }

        /// <summary>
        /// Every registration is undone whatever the owner's kind, so the call also covers commands
        /// hooked with the smaller manager set.
        /// </summary>
        private void UnhookCommand(UICommand command)
        {
            command.Click -= new CommandEventHandler(HandleCommandClick);
            command.ControlValueChanged -= new CommandEventHandler(HandleCommandControlValueChanged);
            command.MouseHover -= new CommandEventHandler(HandleCommandHover);
            command.MouseLeave -= new CommandEventHandler(HandleCommandMouseLeave);
            command.Popup -= new CommandEventHandler(HandleCommandPopup);
            command.CloseUp -= new CommandEventHandler(HandleCommandCloseUp);
            command.h(new CommandEventHandler(HandleCommandClick));
            command.j(new CommandEventHandler(HandleCommandExpanded));
            command.l(new CommandEventHandler(HandleCommandCollapsed));
            command.f(new CommandEventHandler(HandleCommandControlValueChanged));
            command.b(new CommandEventHandler(HandleCommandHover));
            command.d(new CommandEventHandler(HandleCommandMouseLeave));
            command.p(new CommandEventHandler(HandleCommandPopup));
            command.n(new CommandEventHandler(HandleCommandCloseUp));
            command.b(new EventHandler(HandleCommandInvalidated));
            command.d(new CommandCollectionChangedEventHandler(HandleChildCommandAdded));
            command.b(new CommandCollectionChangedEventHandler(HandleChildCommandRemoved));
            command.r(new CommandEventHandler(HandleCommandRemoveRequest));
            command.t(new CommandEventHandler(HandleCommandExpanded));
            command.v(new CommandEventHandler(HandleCommandCollapsed));
        }

        /// <summary>
        /// A root command with a commandManager set is disposed, and the method returns at that
        /// point. No unhooking, owner notification or renumbering follows in that case. Other
        /// commands have commandManager cleared when a manager owns the list. They are then
        /// unhooked, reported to the owner and taken out of their container, and positions and
        /// ranks are updated.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            UICommand command = (UICommand)value;
            if (command.BaseCommand == null && command.commandManager != null)
            {
                command.Dispose();
                return;
            }
            if (owner is UICommandManager)
            {
                command.commandManager = null;
            }
            UnhookCommand(command);
            UICommand c = null;
            if (owner is UICommand)
            {
                c = owner as UICommand;
            }
            CommandCollectionChangedEventArgs arg = new CommandCollectionChangedEventArgs(command, c);
            owner.OnCommandRemoved(arg);
            if (command.Container != null)
            {
                command.Container.Remove(command);
            }
            UpdatePositions();
            AdjustRanks(index, command, true);
        }

        /// <summary>
        /// When rank tracking is on, every other command whose g() is not -1 and at least index is
        /// shifted by one: down on removal, up on insertion. Inserting at 2 turns g() values 2 and
        /// 5 into 3 and 6, while -1 stays. During a merge the inserted command also receives index
        /// through a(index).
        /// </summary>
        private void AdjustRanks(int index, UICommand cmd, bool removing)
        {
            if (trackRanks)
            {
                foreach (UICommand cmd2 in List)
                {
                    if (cmd2.g() != -1)
                    {
                        if (removing)
                        {
                            if (cmd2.g() >= index && cmd != cmd2)
                            {
                                cmd2.a(cmd2.g() - 1);
                            }
                        }
                        else
                        {
                            if (cmd2.g() >= index && cmd != cmd2)
                            {
                                cmd2.a(cmd2.g() + 1);
                            }
                        }
                    }
                }
                if (isMerged)
                {
                    cmd.a(index);
                }
            }
        }

        /// <summary>
        /// Passes each command its current list index through c(i); several bulk paths call this
        /// after sorting or adding.
        /// </summary>
        internal void UpdatePositions()
        {
            for (int i = 0; i < Count; i++)
            {
                ((UICommand)List[i]).c(i);
            }
        }

        /// <summary>
        /// These forwarders pass command events straight to the owner. Only the click and child
        /// add/remove handlers check owner for null, so the others rely on a non-null owner
        /// whenever they are hooked.
        /// </summary>
        private void HandleCommandHover(object sender, CommandEventArgs e)
        {
            owner.OnCommandHover(e);
        }

        private void HandleCommandMouseLeave(object sender, CommandEventArgs e)
        {
            owner.OnCommandMouseLeave(e);
        }

        private void HandleCommandClick(object sender, CommandEventArgs e)
        {
            if (owner != null)
            {
                owner.OnCommandClicked(e);
            }
        }

        private void HandleCommandPopup(object sender, CommandEventArgs e)
        {
            owner.OnCommandPopUp(e);
        }

        private void HandleCommandCloseUp(object sender, CommandEventArgs e)
        {
            owner.OnCommandCloseUp(e);
        }

        private void HandleCommandInvalidated(object sender, System.EventArgs e)
        {
            owner.OnInvalidateCommand();
        }

        private void HandleCommandExpanded(object sender, CommandEventArgs e)
        {
            owner.OnCommandExpanded(e);
        }

        private void HandleCommandCollapsed(object sender, CommandEventArgs e)
        {
            owner.OnCommandCollapsed(e);
        }

        /// <summary>
        /// Removes with rank tracking off so that the other commands keep their ranks. The Contains
        /// check avoids the ArgumentException List.Remove throws for a missing item.
        /// </summary>
        private void HandleCommandRemoveRequest(object sender, CommandEventArgs e)
        {
            if (Contains(e.Command))
            {
                trackRanks = false;
                List.Remove(e.Command);
                trackRanks = true;
            }
        }

        private void HandleCommandControlValueChanged(object sender, CommandEventArgs e)
        {
            owner.OnCommandControlValueChanged(e);
        }

        /// <summary>
        /// Child collection additions and removals inside a member command are passed up to this
        /// collection's owner.
        /// </summary>
        private void HandleChildCommandAdded(object sender, CommandCollectionChangedEventArgs e)
        {
            if (owner != null)
            {
                owner.OnCommandAdded(e);
            }
        }

        private void HandleChildCommandRemoved(object sender, CommandCollectionChangedEventArgs e)
        {
            if (owner != null)
            {
                owner.OnCommandRemoved(e);
            }
        }

        /// <summary>
        /// A null category returns every command. Otherwise CategoryName is compared ignoring case
        /// with the invariant culture, and the matches are returned as a new array in list order.
        /// </summary>
        public UICommand[] GetCommandsByCategory(UICommandCategory category)
        {
            System.Globalization.CultureInfo stringComparer = System.Globalization.CultureInfo.InvariantCulture;
            System.Collections.ArrayList items = new System.Collections.ArrayList();
            foreach (UICommand cmd in this)
            {
                if (category != null)
                {
                    if (string.Compare(cmd.CategoryName, category.CategoryName, true, stringComparer) == 0)
                    {
                        items.Add(cmd);
                    }
                }
                else
                {
                    items.Add(cmd);
                }
            }
            UICommand[] array = new UICommand[items.Count];
            items.CopyTo(array, 0);
            return array;
        }

        /// <summary>
        /// Swaps through the List setter, so insert and remove callbacks do not run and positions
        /// written by UpdatePositions are not refreshed. Index 0 or below is ignored; an index past
        /// the end throws from the indexer.
        /// </summary>
        internal void MoveUp(int idx)
        {
            if (idx > 0)
            {
                UICommand tmpCommand = (UICommand)List[idx];
                List[idx] = List[idx - 1];
                List[idx - 1] = tmpCommand;
            }
        }

        /// <summary>
        /// Acts only for indices 0 through Count-2, so the last item or an out-of-range index
        /// leaves the list unchanged.
        /// </summary>
        internal void MoveDown(int idx)
        {
            if (idx >= 0 && idx < List.Count - 1)
            {
                UICommand tmpCommand = (UICommand)List[idx];
                List[idx] = List[idx + 1];
                List[idx + 1] = tmpCommand;
            }
        }
    }
}
