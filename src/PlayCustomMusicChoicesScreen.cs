/*
 * Lets the player browse the console's media library through a chain of nested popup menus, from
 * media source to category, then genre, artist, album or playlist, down to songs, and returns
 * either one Song or a whole SongCollection. Each level is a new instance of this screen,
 * identified by its title and given the collection to list; selecting an item pushes the next
 * level with InternalChoiceHandler as its callback. A result (ChoiceIndex -2) is passed up the
 * chain, and each screen forwards it and closes itself. A bail-out (-1) closes only the current
 * screen. For collection levels the constructor adds "Loading..." placeholders, and a background
 * thread started from Update fills in real names one entry at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameStateManagement
{
    class PlayCustomMusicChoicesScreen : MenuScreen
    {
        /// <summary>
        /// Receives exactly one result per exit path: -1 with no object for back or cancel, and -2
        /// with a Song or SongCollection for a pick.
        /// </summary>
        event EventHandler<GenericMenuChoiceEventArgs> MenuItemChosen;
        string m_szTitle;
        object m_ChosenTag;
        string m_szBelowTitle;

        ICollection<MediaSource> m_MediaSources;
        MediaLibrary m_MediaLibrary;
        GenreCollection m_GenreCollection;
        ArtistCollection m_ArtistCollection;
        AlbumCollection m_AlbumCollection;
        PlaylistCollection m_PlaylistCollection;
        SongCollection m_SongCollection;

        /// <summary>
        /// The worker fields are shared with ThreadProc: m_iThreadProgress is the next entry to
        /// fill, m_iThreadTotalItems the number of placeholders, and m_bKillThread is set from the
        /// UI side to stop it.
        /// </summary>
        bool m_StartedThreadYet = false;
        Thread m_Thread;
        int m_iThreadProgress;
        int m_iThreadTotalItems;
        bool m_bKillThread = false;

        /// <summary>
        /// Written every frame by Update and polled by the worker thread so loading pauses while
        /// another screen covers or has focus.
        /// </summary>
        bool m_bCoveredByOtherScreen;
        public PlayCustomMusicChoicesScreen(EventHandler<GenericMenuChoiceEventArgs> handler)
            : this("Media Sources", null, null, handler)
        {

        }
        /// <summary>
        /// Param1 is read as a different type for each title: a MediaSource for "Categories", and
        /// the matching collection for "Genre", "Artists", "Albums", "Playlists" and "Songs".
        /// "Media Sources" ignores it.
        /// </summary>
        public PlayCustomMusicChoicesScreen(string p_szTitle, object Param1, object ChosenTag, EventHandler<GenericMenuChoiceEventArgs> handler)
            : base(p_szTitle, GLOBALS.fMenuDefaultTitleScale, GLOBALS.fBrowseMusicScaleReal, GLOBALS.DefaultFontJustification)
        {
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            String Untitled = "Loading...";
            String NotLoaded = "";


            // Limits how many entries the base menu shows at once, since library collections can
            // be long.
            ScrollWindow = GLOBALS.iCustomMusicChoicesScrollWindowSize;

            MenuItemChosen += handler;

            m_szTitle = p_szTitle;
            m_ChosenTag = ChosenTag;
            // Every branch ends with a "Back" entry, so the last index always means Back;
            // meSelected, YPressed and DrawHelp rely on this.
            switch (m_szTitle)
            {
                case "Media Sources":

                    // known MediaSources
                    m_MediaSources = MediaSource.GetAvailableMediaSources();
                    // Sources on the device itself are labelled as Xbox 360 music and every other
                    // source type as PC music.
                    foreach (MediaSource ms in m_MediaSources)
                    {
                        String szType;
                        if (ms.MediaSourceType == MediaSourceType.LocalDevice)
                        {
                            szType = "Music on your Xbox 360";
                        }
                        else
                        {
                            szType = "Music on a PC";
                        }
                        AddMenuEntry(ms.Name, szType);
                        m_szBelowTitle = m_MediaSources.Count.ToString() + " Media Sources Found";
                    }
                    AddMenuEntry("Back", "Go back to previous menu");
                    break;

                case "Categories":
                    MediaSource mediaSource = (MediaSource)Param1;
                    m_MediaLibrary = new MediaLibrary(mediaSource);

                    // Entries 0 to 3 here correspond to cases 0 to 3 of the "Categories" switch in
                    // meSelected.
                    AddMenuEntry("Genre", "");
                    AddMenuEntry("Artist", "");
                    AddMenuEntry("Album", "");
                    AddMenuEntry("Playlist", "");
                    AddMenuEntry("Back", "Go back to previous menu");

                    break;

                case "Genre":
                    m_GenreCollection = (GenreCollection)Param1;
                    // Placeholders occupy indices 0 to Count-1 in the same order as the
                    // collection, so entry i is later renamed from collection item i and selecting
                    // entry i picks item i.
                    m_iThreadTotalItems = m_GenreCollection.Count;

                    for (int i = 0; i < m_GenreCollection.Count; i++)
                    {
                        AddMenuEntry(Untitled, NotLoaded);
                    }
                    AddMenuEntry("Back", "Go back to previous menu");
                    break;

                case "Artists":
                    m_ArtistCollection = (ArtistCollection)Param1;
                    m_iThreadTotalItems = m_ArtistCollection.Count;

                    for (int i = 0; i < m_ArtistCollection.Count; i++)
                    {
                        AddMenuEntry(Untitled, NotLoaded);
                    }
                    AddMenuEntry("Back", "Go back to previous menu");
                    break;

                case "Albums":
                    m_AlbumCollection = (AlbumCollection)Param1;
                    m_iThreadTotalItems = m_AlbumCollection.Count;

                    for (int i = 0; i < m_AlbumCollection.Count; i++)
                    {
                        AddMenuEntry(Untitled, NotLoaded);
                    }
                    AddMenuEntry("Back", "Go back to previous menu");
                    break;

                case "Playlists":
                    m_PlaylistCollection = (PlaylistCollection)Param1;
                    m_iThreadTotalItems = m_PlaylistCollection.Count;

                    for (int i = 0; i < m_PlaylistCollection.Count; i++)
                    {
                        AddMenuEntry(Untitled, NotLoaded);
                    }
                    AddMenuEntry("Back", "Go back to previous menu");
                    break;

                case "Songs":
                    m_SongCollection = (SongCollection)Param1;
                    m_iThreadTotalItems = m_SongCollection.Count;

                    for (int i = 0; i < m_SongCollection.Count; i++)
                    {
                        AddMenuEntry(Untitled, NotLoaded);
                    }
                    AddMenuEntry("Back", "Go back to previous menu");

                    break;
            }
        }
        /// <summary>
        /// Library items with an empty name are shown as "[Untitled]" so no menu entry is blank.
        /// </summary>
        string NameOrUntitled(string szName)
        {
            if (szName != "")
            {
                return szName;
            }
            else
            {
                return "[Untitled]";
            }
        }

        /// <summary>
        /// Runs on its own thread and renames one placeholder per pass, sleeping 200 ms between
        /// entries to keep the load light; with 3 albums, entries 0, 1 and 2 are filled over about
        /// 600 ms, then progress 3 reaches the total of 3 and the thread ends. "Media Sources" and
        /// "Categories" leave the total at 0, so those threads exit on the first check.
        /// </summary>
        public void ThreadProc()
        {
            // Pins this thread to the hardware thread named by GLOBALS.iMediaThreadAffinity, an
            // Xbox 360 call in XNA's threading extensions.
            Thread.CurrentThread.SetProcessorAffinity(new int[] { GLOBALS.iMediaThreadAffinity });

            while (m_bKillThread == false)
            {
                if (m_iThreadProgress >= m_iThreadTotalItems)
                {
                    m_bKillThread = true;
                    return;
                }
                // The covered check comes after the completion check, so a finished thread still
                // ends while hidden, but an unfinished one idles in 300 ms steps until its screen
                // is uncovered.
                if(m_bCoveredByOtherScreen)
                {
                    Thread.Sleep(300);
                    continue;
                }
                switch (m_szTitle)
                {
                    case "Media Sources":
                        m_bKillThread = true;
                        break;

                    case "Categories":
                        m_bKillThread = true;
                        break;

                    case "Genre":
                        Genre genre = m_GenreCollection[m_iThreadProgress];
                        String szGenreName = NameOrUntitled(genre.Name);
                        this.menuEntries[m_iThreadProgress].Text = szGenreName;
                        break;

                    case "Artists":

                        Artist artist = m_ArtistCollection[m_iThreadProgress];
                        String szArtistName = NameOrUntitled(artist.Name);
                        this.menuEntries[m_iThreadProgress].Text = szArtistName;
                        break;

                    case "Albums":
                        Album album = m_AlbumCollection[m_iThreadProgress];
                        String szAlbumName = NameOrUntitled(album.Name);
                        String szAlbumHelpText = "";
                        this.menuEntries[m_iThreadProgress].Text = szAlbumName;
                        this.menuEntries[m_iThreadProgress].HelpText = szAlbumHelpText;
                        break;

                    case "Playlists":
                        Playlist playlist = m_PlaylistCollection[m_iThreadProgress];
                        String szPlaylistName = NameOrUntitled(playlist.Name);
                        String szPlaylistHelpText = "";

                        this.menuEntries[m_iThreadProgress].Text = szPlaylistName;
                        this.menuEntries[m_iThreadProgress].HelpText = szPlaylistHelpText;
                        break;

                    case "Songs":
                        Song song = m_SongCollection[m_iThreadProgress];
                        String songName = NameOrUntitled(song.Name);
                        // Song entries get a help line with the track length formatted by
                        // HELPER.HoursMinutesString.
                        String sz = "";

                        sz += "Duration: ";
                        sz += HELPER.HoursMinutesString(song.Duration);

                        this.menuEntries[m_iThreadProgress].Text = songName;
                        this.menuEntries[m_iThreadProgress].HelpText = sz;

                        break;
                }
                // Advances only after an entry was written, and the next pass re-checks the total
                // before indexing the collection.
                m_iThreadProgress++;
                Thread.Sleep(200);
            }
        }


        void AddMenuEntry(String szText, String szHelpText, object tag)
        {
            MenuEntry me = new MenuEntry(szText);
            me.HelpText = szHelpText;
            me.Selected += meSelected;
            me.Tag = tag;
            menuEntries.Add(me);
        }
        void AddMenuEntry(String szText, String szHelpText)
        {
            AddMenuEntry(szText, szHelpText, null);
        }
        /// <summary>
        /// Closes this screen, then reports -1; a parent's InternalChoiceHandler ignores -1, so
        /// only this level closes.
        /// </summary>
        void ReturnBailOut()
        {
            GenericMenuChoiceEventArgs args =
                new GenericMenuChoiceEventArgs(ControllingPlayer.Value, -1, null);
            ExitScreen();
            MenuItemChosen(this, args);
        }
        /// <summary>
        /// After reporting the song, sets the stop flag so the worker does not keep renaming
        /// entries on a closing screen.
        /// </summary>
        void ReturnSong(Song song)
        {
            GenericMenuChoiceEventArgs args =
                new GenericMenuChoiceEventArgs(ControllingPlayer.Value, -2, song);
            ExitScreen();
            MenuItemChosen(this, args);
            m_bKillThread = true;
        }
        void ReturnSongCollection(SongCollection songCollection)
        {
            GenericMenuChoiceEventArgs args =
                new GenericMenuChoiceEventArgs(ControllingPlayer.Value, -2, songCollection);
            ExitScreen();
            MenuItemChosen(this, args);
            m_bKillThread = true;
        }
        /// <summary>
        /// Used as the callback of every child screen: a -1 from a child is ignored so this level
        /// stays open, while a real result is forwarded unchanged and this screen closes too,
        /// collapsing the whole chain.
        /// </summary>
        private void InternalChoiceHandler(object sender, GenericMenuChoiceEventArgs args)
        {
            if (args.ChoiceIndex == -1)
            {
                return;
            }

            MenuItemChosen(this, args);
            ExitScreen();
        }
        void meSelected(object sender, PlayerIndexEventArgs e)
        {
            PlayCustomMusicChoicesScreen Submenu = null;

            // The last entry is always Back, and it is checked first because it has no matching
            // item in any collection.
            if (selectedEntry == menuEntries.Count - 1)
            {
                ReturnBailOut();
                return;
            }

            switch (m_szTitle)
            {
                case "Media Sources":
                    MediaSource mediaSource = null;
                    int i = 0;
                    // An ICollection has no indexer, so the sources are walked with a counter
                    // until it reaches selectedEntry.
                    foreach (MediaSource ms in m_MediaSources)
                    {
                        if (i == selectedEntry)
                        {
                            mediaSource = ms;
                            break;
                        }
                        i++;
                    }
                    Submenu = new PlayCustomMusicChoicesScreen(
                        "Categories",
                        mediaSource,
                        null,
                        InternalChoiceHandler);
                    break;

                case "Categories":
                    switch (selectedEntry)
                    {
                        case 0: //Genre
                            GenreCollection genres = m_MediaLibrary.Genres;
                            Submenu = new PlayCustomMusicChoicesScreen(
                               "Genre",
                                genres,
                                null,
                                InternalChoiceHandler);
                            break;

                        case 1: //Artist
                            ArtistCollection artists = m_MediaLibrary.Artists;
                            Submenu = new PlayCustomMusicChoicesScreen(
                               "Artists",
                                artists,
                                null,
                                InternalChoiceHandler);
                            break;

                        case 2: //Album
                            AlbumCollection albums = m_MediaLibrary.Albums;
                            Submenu = new PlayCustomMusicChoicesScreen(
                               "Albums",
                                albums,
                                null,
                                InternalChoiceHandler);
                            break;

                        case 3: //Playlist
                            PlaylistCollection playlists = m_MediaLibrary.Playlists;
                            Submenu = new PlayCustomMusicChoicesScreen(
                               "Playlists",
                                playlists,
                                null,
                                InternalChoiceHandler);
                            break;
                        case 4: //Songs
                            SongCollection songs = m_MediaLibrary.Songs;
                            Submenu = new PlayCustomMusicChoicesScreen(
                               "Songs",
                                songs,
                                null,
                                InternalChoiceHandler);
                            break;
                    }
                    break;

                // Artists and genres both open an album list limited to the chosen item's albums.
                case "Artists":
                    Artist artist = m_ArtistCollection[selectedEntry];
                    Submenu = new PlayCustomMusicChoicesScreen(
                               "Albums",
                                artist.Albums,
                                null,
                                InternalChoiceHandler);
                    break;

                case "Genre":
                    Genre genre = m_GenreCollection[selectedEntry];
                    Submenu = new PlayCustomMusicChoicesScreen(
                              "Albums",
                               genre.Albums,
                               null,
                               InternalChoiceHandler);
                    break;

                // Albums and playlists open a song list, whose entries return a song directly
                // instead of opening another level.
                case "Albums":
                    Album album = m_AlbumCollection[selectedEntry];
                    Submenu = new PlayCustomMusicChoicesScreen(
                               "Songs",
                                album.Songs,
                                null,
                                InternalChoiceHandler);
                    break;

                case "Playlists":
                    Playlist playlist = m_PlaylistCollection[selectedEntry];
                    Submenu = new PlayCustomMusicChoicesScreen(
                               "Songs",
                                playlist.Songs,
                                null,
                                InternalChoiceHandler);
                    break;

                case "Songs":
                    ReturnSong(m_SongCollection[selectedEntry]);
                    break;

            }

            // Stays null when a song was returned, so no new level is pushed in that case.
            if (Submenu != null)
            {
                ScreenManager.AddScreen(Submenu, e.PlayerIndex);
            }
        }
        /// <summary>
        /// Y acts as "play all": on a genre, artist, album or playlist it returns the item's entire
        /// song collection, and on a song list it returns the highlighted song. It does nothing on
        /// the source and category menus or when Back is highlighted.
        /// </summary>
        private void YPressed()
        {
            if (selectedEntry == menuEntries.Count - 1)
            {
                return;
            }
            switch (m_szTitle)
            {
                case "Media Sources":
                    break;

                case "Categories":
                    break;

                case "Artists":
                    ReturnSongCollection(m_ArtistCollection[selectedEntry].Songs);
                    break;

                case "Genre":
                    ReturnSongCollection(m_GenreCollection[selectedEntry].Songs);
                    break;

                case "Albums":
                    ReturnSongCollection(m_AlbumCollection[selectedEntry].Songs);
                    break;

                case "Playlists":
                    ReturnSongCollection(m_PlaylistCollection[selectedEntry].Songs);
                    break;

                case "Songs":
                    ReturnSong(m_SongCollection[selectedEntry]);
                    break;
            }
        }
        public override void LoadContent()
        {

        }

        /// <summary>
        /// Stops the worker loop when the screen is unloaded; the thread sees the flag at its next
        /// loop check.
        /// </summary>
        public override void UnloadContent()
        {
            m_bKillThread = true;
            base.UnloadContent();
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            // Y is checked before cancel and before the base menu input, and each handled case
            // returns so one press triggers only one action.
            if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex))
            {
                YPressed();
                return;
            }
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ReturnBailOut();
                return;
            }
            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Computed before the base update and the active check, so the worker learns that it
            // is covered even on frames where this screen is inactive.
            m_bCoveredByOtherScreen = coveredByOtherScreen || otherScreenHasFocus;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (!IsActive)
            {
                return;
            }

            // Starts the loader once, on the first active frame, rather than in the constructor;
            // BelowNormal priority keeps it behind the game's main work.
            if (IsActive && !m_StartedThreadYet)
            {

                m_StartedThreadYet = true;
                m_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadProc));
                m_Thread.Name = "Media Library Thread";
                m_Thread.Priority = ThreadPriority.BelowNormal;
                m_Thread.Start();
            }
        }

        /// <summary>
        /// Shows the Y-button "Play All" hint only on the four screens where YPressed returns a
        /// collection, and hides it while Back is highlighted.
        /// </summary>
        public void DrawHelp()
        {
            if (selectedEntry == menuEntries.Count - 1)
            {
                return;
            }

            float fSpacing = 8.0f;
            float fScale = 0.2f;
            
            eFonts myFont = GLOBALS.FontCustomMusicHelp;

            float fScaleFactorVs640 = ScreenMath.ScaleFactorVs640();

            // Line height of the help font at scale 0.2, converted to logical units and scaled
            // relative to a 640-wide screen.
            float fStringHeight = fScaleFactorVs640 *
                ScreenMath.ScreenToLogicalSize(SharedFonts.GetSpritefontFromEnum(myFont).LineSpacing * fScale);

            // Places the hint one line height plus spacing above the point half the safe-area
            // height down the logical screen.
            float fVerticalOffset = GLOBALS.fLogicalScreenHeight * GLOBALS.fSafeAreaPercentage / 2 -
              1.0f * fStringHeight - fSpacing;

            float fHorizontalOffset = 0;

            Vector2 vHelpPosition = new Vector2(fHorizontalOffset, fVerticalOffset);

            // Shifts the hint text 5 units right of the button glyph and half a line up, so it
            // lines up with the glyph.
            Vector2 vRealTextOffset = new Vector2(5, -1 * fStringHeight / 2);
            List<TEXTUREANDSTRING> vstrings = new List<TEXTUREANDSTRING>();
            if (HELPER.StringsAreIdenticalI(m_szTitle, "Artists") ||
                HELPER.StringsAreIdenticalI(m_szTitle, "Genre") ||
                HELPER.StringsAreIdenticalI(m_szTitle, "Albums") ||
                HELPER.StringsAreIdenticalI(m_szTitle, "Playlists"))
            {
                vstrings.Add(new TEXTUREANDSTRING(SharedGraphics.m_texButtonY, "Play All Songs In Selected Item"));
                this.ScreenManager.SpriteBatch.Begin();
                HELPER.DrawHelpGlyphs(this.ScreenManager.SpriteBatch, vstrings, vHelpPosition,
                    vRealTextOffset, eFontJustification.Left, fSpacing, fScale, Color.White);
                this.ScreenManager.SpriteBatch.End();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Fades the background by the full transition alpha, and the hint is drawn before the
            // menu so the menu renders over it.
            this.ScreenManager.FadeBackBufferToBlack(TransitionAlpha);

            DrawHelp();
            base.Draw(gameTime);
        }
    }
}
