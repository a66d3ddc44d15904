NEWS24 sample transport stream bytes
