/*
 * Records the four ids an iTunes object reports about itself, then hands them back to the
 * application to get the same object again. The ids are read once in the constructor and never
 * change.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using iTunesLib;

namespace iTunes
{
    public class ObjectID
    {
        private readonly int _SourceId;
        private readonly int _PlaylistId;
        private readonly int _TrackId;
        private readonly int _DataBaseId;

        public ObjectID(IITObject itunesObject)
        {
            if (itunesObject == null)
                throw new ArgumentException("The itunes object provided is null", "itunesObject");
            itunesObject.GetITObjectIDs(out _SourceId, out _PlaylistId, out _TrackId, out _DataBaseId);
        }

        public int SourceId
        {
            get { return _SourceId; }
        }

        public int PlaylistId
        {
            get { return _PlaylistId; }
        }

        public int TrackId
        {
            get { return _TrackId; }
        }

        public int DataBaseId
        {
            get { return _DataBaseId; }
        }

        /// <summary>
        /// Passes the stored ids back in the same order they were read: source, playlist, track,
        /// database.
        /// </summary>
        public static IITObject GetObjectFromID(ObjectID id, iTunesAppClass app)
        {
            return app.GetITObjectByID(id.SourceId, id.PlaylistId, id.TrackId, id.DataBaseId);
        }
    }
}
