namespace msclr.interop
{
    partial class marshal_context
    {
        /// <summary>
        /// Copies the string into unmanaged UTF-16 memory that stays valid until this context is
        /// disposed.
        /// </summary>
        public unsafe char* marshal_as(string _from_object)
        {
            char* _to_object;
            this._clean_up_list.AddLast(new HGlobalString(&_to_object, _from_object));
            return _to_object;
        }
    }

}
