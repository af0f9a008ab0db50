/*
 * Represents a user by username; Uid is that name's HashCode value, so it differs between
 * processes.
 */
using System;

namespace SLDWebBlazor.Client.Dtos
{
    public class UserDto
    {
        public string Username { get; set; }
        public int Uid => GetHashCode();
        public override int GetHashCode()
        {
            return HashCode.Combine(Username);
        }
    }
}
