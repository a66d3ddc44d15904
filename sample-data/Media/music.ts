MUSIC sample radio stream bytes
